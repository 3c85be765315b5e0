/*
 * Window model view with nothing beyond WindowModelViewBase.
 */
namespace CustomAssets.Scripts.ModelView.Ui.CommanderModelView
{
    public class EnergyChargeModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
      
    }
}
