using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;

namespace Assets.CustomAssets.Scripts.ModelView.World
{
    /// <summary>
    /// The world point that a building view on the map shows.
    /// </summary>
    public class BuildingModelView : ModelViewBase
    {
        public TilePointData PointDataData;
    }
}
