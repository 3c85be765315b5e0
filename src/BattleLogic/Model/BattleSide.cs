namespace BattleLogic.Model
{
    /// <summary>
    /// Red is the active player, blue the passive one.
    /// </summary>
    public enum BattleSide
    {
        Red,
        Blue
    }
}
