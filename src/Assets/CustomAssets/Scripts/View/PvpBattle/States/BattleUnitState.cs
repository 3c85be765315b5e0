namespace Assets.CustomAssets.Scripts.View.PvpBattle.States
{
    /// <summary>
    /// The states of a BattleUnit's state machine, registered under these names.
    /// </summary>
    public enum BattleUnitState
    {
        Idle,
        Chase,
        Fight,
        Die
    }
}
