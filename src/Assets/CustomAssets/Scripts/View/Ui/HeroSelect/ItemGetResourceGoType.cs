namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    /// <summary>
    /// Where the go button of an item source entry leads.
    /// </summary>
    public enum ItemGetResourceGoType
    {
        Gacha
    }
}
