namespace BattleLogic.Model
{
    /// <summary>
    /// The army's arm, the arms table's Type column as the battle config carries it.
    /// </summary>
    public enum Arm
    {
    }
}
