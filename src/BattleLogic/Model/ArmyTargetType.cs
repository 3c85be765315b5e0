namespace BattleLogic.Model
{
    /// <summary>
    /// An army's kind as the arms table's Type column numbers it.
    /// </summary>
    public enum ArmyTargetType
    {
        Soldier = 1,
        Tank = 2,
        Mech = 3,
        Airforce = 4
    }
}
