namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
    /// <summary>
    /// What a row of the level-up list shows: a building the level unlocks, or a buff it raises.
    /// </summary>
    public enum BuildingLevelUpBuffType
    {
        UnlockType,
        BuffType
    }
}
