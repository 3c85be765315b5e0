/*
 * Window model view with nothing beyond WindowModelViewBase.
 */
namespace CustomAssets.Scripts.ModelView.Ui.BuildingQueueView
{
    public class BuildingQueueModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
    }
}
