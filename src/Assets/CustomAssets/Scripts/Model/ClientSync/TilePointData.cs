namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// What stands on one point of the world map.
    /// </summary>
    public class TilePointData
    {
    }
}
