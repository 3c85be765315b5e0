/*
 * A plain pair of float coordinates, x and y, with no behaviour.
 */
namespace BattleLogic.MathUtil
{
    public struct Vector2
    {
        public float x;
        public float y;
    }
}
