namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// What a speed-up item or a paid speed-up shortens: a speed item's Param1 in the item table.
    /// Normal items shorten any queue. Training and treating keep the numbers of the soldier cost
    /// options (1 train, 2 treat).
    /// </summary>
    public enum SpeedType
    {
        Normal = 0,
        TrainSoldier = 1,
        WoundedSoldier = 2,
        Building = 3,
        Science = 4,
        Commision = 5,
        Battle = 6
    }
}
