namespace BattleLogic.Model
{
    /// <summary>
    /// What the AI wants done with its target: hit it where it stands, or close in first.
    /// </summary>
    public enum TargetHint
    {
        Attack,
        Chase
    }
}
