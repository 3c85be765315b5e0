namespace CustomAssets.Scripts.View.Ui.InnerCity
{
    /// <summary>
    /// The building types that the city's menu treats apart: the troop buildings and the hospital.
    /// </summary>
    public enum BuildingTypeEnum
    {
        Barrack = 201,
        Tank = 202,
        ShootingRange = 203,
        Plane = 204,
        Hospital = 206
    }
}
