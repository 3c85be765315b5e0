/*
 * Holds one target's damage queued for the current frame.
 */
using FixedMath;

namespace BattleLogic
{
    public class RoundData
    {
        public Fix32 Damage;
    }
}
