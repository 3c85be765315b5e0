namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// Why the formation screen is open.
    /// </summary>
    public enum FormationType
    {
        Attack,
        Defend,
        Setting,
        View
    }
}
