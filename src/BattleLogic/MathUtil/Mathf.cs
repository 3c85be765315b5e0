using System;

namespace BattleLogic.MathUtil
{
    /// <summary>
    /// The float and int helpers the battle logic uses without the engine.
    /// </summary>
    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }
    }
}
