namespace Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas
{
    /// <summary>
    /// The slot an activity's data is kept under in the player data.
    /// </summary>
    public enum EmActivityType
    {
        None = 0,
        GiftMoney = 1
    }
}
