namespace BattleLogic.Model
{
    /// <summary>
    /// Whom an army prefers to attack, the hero AI table's AIId1.
    /// </summary>
    public enum TargetRuleTarget
    {
        Closest = 0,
        Soldier = 1,
        Tank = 2,
        Mech = 3,
        Airforce = 4,
        LeastHp = 5,
        MostHp = 6
    }
}
