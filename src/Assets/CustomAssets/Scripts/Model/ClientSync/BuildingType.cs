namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    /// <summary>
    /// Building kinds by their type id in the building tables.
    /// </summary>
    public enum BuildingType
    {
        Heal = 206
    }
}
