namespace Assets.CustomAssets.Scripts.Model.ClientSync.Gds
{
    /// <summary>
    /// The state that a resource field's view shows.
    /// </summary>
    public enum ResFieldStatusFlag
    {
        FIELD_GARRISON
    }
}
