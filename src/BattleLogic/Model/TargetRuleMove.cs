namespace BattleLogic.Model
{
    /// <summary>
    /// How an army moves when no enemy is in range, the hero AI table's AIId2.
    /// </summary>
    public enum TargetRuleMove
    {
        None = 0,
        ClosestTarget = 1,
        TacticalPoint = 2,
        RandomPoint = 3
    }
}
