namespace Assets.CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// The building list's tabs; the value of each is the id of its region in the region table.
    /// </summary>
    public enum BuildListType
    {
        BuildType1 = 1,
        BuildType2 = 2,
        BuildType3 = 3,
        BuildType4 = 4,
        BuildType5 = 5
    }
}
