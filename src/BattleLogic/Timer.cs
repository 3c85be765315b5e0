/*
 * Fixed-point time step, 0.06, that battle logic uses per update.
 */
using FixedMath;

namespace BattleLogic
{
    public static class Timer
    {
        public static Fix32 LogicDelta = new Fix32(0.06f);
    }
}
