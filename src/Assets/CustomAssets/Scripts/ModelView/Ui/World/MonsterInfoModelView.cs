using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// The monster camp that the monster window was opened for.
    /// </summary>
    public class MonsterInfoModelView : WindowModelViewBase
    {
        public TilePointData TilePointData;

        public override void SetData(object param)
        {
            base.SetData(param);
            TilePointData = (TilePointData)param;
        }
    }
}
