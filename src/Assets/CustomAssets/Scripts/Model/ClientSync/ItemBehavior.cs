namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// What an item does when used, written by name in the item table's Behavior column.
    /// </summary>
    public enum ItemBehavior
    {
        SpeedItem,
        ResourceItem,
        ExpItem,
        HeroItem,
        HeroShardItem,
        HeroExpShortCard,
        PartsItem
    }
}
