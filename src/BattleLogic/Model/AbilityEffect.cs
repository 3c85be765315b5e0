namespace BattleLogic.Model
{
    /// <summary>
    /// What an effect does, the third field of a skill or buff value. Zero is left for a value that
    /// does not parse, which drops the pair.
    /// </summary>
    public enum AbilityEffect
    {
        RatioDamage = 1,
        FixedDamage = 2,
        AddBuff = 3,
        ChangeAtk = 4
    }
}
