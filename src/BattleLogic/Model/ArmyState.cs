namespace BattleLogic.Model
{
    /// <summary>
    /// An army's state; the name is also the name of its state in the army's state machine.
    /// </summary>
    public enum ArmyState
    {
        Idle,
        Chase,
        Fight,
        Die
    }
}
