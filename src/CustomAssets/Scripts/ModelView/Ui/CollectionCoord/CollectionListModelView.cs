/*
 * Window model view with no members beyond WindowModelViewBase.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using UFramework;
namespace CustomAssets.Scripts.ModelView.Ui.CollectionCoord
{
    public class CollectionListModelView : WindowModelViewBase
    {

    }
}
