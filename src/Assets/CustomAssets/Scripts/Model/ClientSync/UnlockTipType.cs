namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// What a building level unlocks: the building level table's UnlockType column.
    /// </summary>
    public enum UnlockTipType
    {
        Building = 1,
        Army = 2
    }
}
