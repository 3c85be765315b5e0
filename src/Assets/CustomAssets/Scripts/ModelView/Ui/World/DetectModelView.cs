using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// The world point that the scout window was opened for.
    /// </summary>
    public class DetectModelView : WindowModelViewBase
    {
        public TilePointData CurrentPointData;

        public override void SetData(object param)
        {
            base.SetData(param);
            CurrentPointData = (TilePointData)param;
        }
    }
}
