namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    /// <summary>
    /// One line of a level-up tip: the stat's name with its old and new values.
    /// </summary>
    public class LevelUpTipsData
    {
        public string TypeName;
        public string OldNum;
        public string NewNum;
    }
}
