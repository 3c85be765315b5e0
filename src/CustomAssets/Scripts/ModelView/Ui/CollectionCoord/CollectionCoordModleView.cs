/*
 * Stores the CollectionMarkInfo passed to SetData in CollectionCoord for the collection-coordinate
 * window.
 */
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
namespace CustomAssets.Scripts.ModelView.Ui.CollectionCoord
{
    public class CollectionCoordModleView : WindowModelViewBase
    {
        public CollectionMarkInfo CollectionCoord;

        public override void SetData(object param)
        {
            CollectionCoord = (CollectionMarkInfo)param;

        }
    }
}
