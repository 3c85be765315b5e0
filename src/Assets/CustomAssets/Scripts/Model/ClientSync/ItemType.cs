namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// The backpack tab an item is listed under: the item table's Label column.
    /// </summary>
    public enum ItemType
    {
    }
}
