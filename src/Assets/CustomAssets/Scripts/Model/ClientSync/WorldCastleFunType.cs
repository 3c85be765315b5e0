namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// The function points around a player's city on the world map, one a neighbour tile.
    /// </summary>
    public enum WorldCastleFunType
    {
        None,
        UserFun1,
        UserFun2,
        UserFun3,
        UserFun4,
        UserFun5,
        UserFun6
    }
}
