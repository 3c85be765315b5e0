namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// The key of a building level's buff, as the first number of each "key;value" pair of the
    /// building level table's Buff column.
    /// </summary>
    public enum BuildingBuffType
    {
        None = 0,
        CanSafe = 1,
        SteelSafe = 2,
        OilSafe = 3,
        TombarthiteSafe = 4,
        ArmyQueueCapcity = 5,
        FormationSlotCount = 6
    }
}
