using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// The player's city on the small map, given when the map is opened.
    /// </summary>
    public class SmallMapModelView : WindowModelViewBase
    {
        public TilePoint PlayerTilePoint;

        public override void SetData(object param)
        {
            base.SetData(param);
            PlayerTilePoint = (TilePoint)param;
        }
    }
}
