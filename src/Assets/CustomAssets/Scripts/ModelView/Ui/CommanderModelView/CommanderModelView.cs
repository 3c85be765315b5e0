/*
 * Window model view adding nothing beyond WindowModelViewBase.
 */
namespace Assets.CustomAssets.Scripts.ModelView.Ui.CommanderModelView
{
    public class CommanderModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
        
    }
}
