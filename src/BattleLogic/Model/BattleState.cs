namespace BattleLogic.Model
{
    /// <summary>
    /// A battle's course, from red's side: None until set up, Init while the field loads, Started
    /// while frames run, Win or Lose once one side is left, End once the result is shown.
    /// </summary>
    public enum BattleState
    {
        None,
        Init,
        Started,
        Win,
        Lose,
        End
    }
}
