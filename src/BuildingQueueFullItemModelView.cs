/*
 * Wraps one BuildingBaseModelView for an item in the full building-queue list. SetData stores the
 * reference with no equality check and always calls SafePostDataChangeEvent.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Building;

public class BuildingQueueFullItemModelView : ModelViewBase
{
    private BuildingBaseModelView _buildingBaseModelView;
    /// <summary>
    /// 建筑数据
    /// </summary>
    public BuildingBaseModelView BuildingBaseModelView
    {
        get { return _buildingBaseModelView; }
        private set
        {
            _buildingBaseModelView = value;
        }
    }
    public void SetData(BuildingBaseModelView buildingBaseModelView)
    {
        BuildingBaseModelView = buildingBaseModelView;
        SafePostDataChangeEvent();
    }
}
