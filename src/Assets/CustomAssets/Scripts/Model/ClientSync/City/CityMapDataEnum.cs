namespace Assets.CustomAssets.Scripts.Model.ClientSync.City
{
    /// <summary>
    /// What lies on a city tile: the Ground layer's tile gid, where 0 (no tile) is free ground;
    /// Occupied is given to tiles under a building.
    /// </summary>
    public enum CityMapDataEnum
    {
        Disable = 1,
        Occupied = 2
    }
}
