namespace BattleLogic.Model
{
    /// <summary>
    /// Whom an effect reaches, the first field of a skill or buff value "target#value#effect#value".
    /// Zero is left for a value that does not parse, which drops the pair.
    /// </summary>
    public enum AbilityTarget
    {
        Attack = 1,
        Self = 2,
        RangeEnemy = 3,
        RangeAlly = 4,
        NearestEnemy = 5,
        FarthestEnemy = 6,
        MostAtkEnemy = 7,
        LeastHpEnemy = 8
    }
}
