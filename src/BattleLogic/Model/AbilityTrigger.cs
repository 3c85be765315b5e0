namespace BattleLogic.Model
{
    /// <summary>
    /// When an ability fires, the skill table's TriggerCondition. Buff is the trigger every buff
    /// gets, not a table value.
    /// </summary>
    public enum AbilityTrigger
    {
        Buff = 0,
        HitChance = 1,
        BeHitChance = 2,
        HitCount = 3,
        BeHitCount = 4,
        DeathChance = 5,
        KillChance = 6,
        TimeInterval = 7,
        BattleStartChance = 8
    }
}
