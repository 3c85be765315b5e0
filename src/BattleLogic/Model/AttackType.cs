namespace BattleLogic.Model
{
    /// <summary>
    /// The army's attack type, an id of the attack type table as the battle config carries it.
    /// </summary>
    public enum AttackType
    {
    }
}
