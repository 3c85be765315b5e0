namespace BattleLogic.Model
{
    /// <summary>
    /// The points in a logic frame where abilities may fire, in frame order.
    /// </summary>
    public enum TriggerFramePosition
    {
        FrameBefore,
        FrameStart,
        FrameBuff,
        FrameEnd
    }
}
