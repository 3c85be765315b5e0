using BattleLogic.Model;

namespace BattleLogic
{
    /// <summary>
    /// The sides of a battle as the world's views name them.
    /// </summary>
    public static class WorldBattleSide
    {
        public const BattleSide RED = BattleSide.Red;
    }
}
