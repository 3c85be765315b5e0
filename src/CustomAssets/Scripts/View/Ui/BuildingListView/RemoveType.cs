/*
 * NoItem is 0 and the default, and WithItem is 1.
 */
namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    public enum RemoveType
    {
        NoItem,
        WithItem
    }
}
