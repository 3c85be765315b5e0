namespace Assets.CustomAssets.Scripts.Model.World
{
    /// <summary>
    /// The ground type of a world tile, one byte a tile in the world's ground data.
    /// </summary>
    public enum WorldMapOrgTileType : byte
    {
        Plan = 0,
        Barrier = 1,
        Kingdom = 2,
        ImperialCity = 3
    }
}
