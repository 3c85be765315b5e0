/*
 * Three modes with implicit values: Detail 0, Upgrade 1, SubBuild 2.
 */
namespace CustomAssets.Scripts.ModelView.Ui.BuildingListView
{
    public enum BuildingDetailType
    {
        Detail,
        Upgrade,
        SubBuild
    }
}
