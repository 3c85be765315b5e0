/*
 * Window model view adding nothing beyond WindowModelViewBase's behaviour.
 */
namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class GaChaModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
        
    }
}
