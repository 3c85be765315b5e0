namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    /// <summary>
    /// How a guide step compares the player's number with the one in the guide table.
    /// </summary>
    public enum GuideNumType
    {
        Great,
        Equal,
        Less,
        GreatAndEqual,
        LessAndEqual,
        NotEqual
    }
}
