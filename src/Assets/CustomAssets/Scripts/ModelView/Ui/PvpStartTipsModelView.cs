/*
 * Declares a window model view that adds nothing to its base.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class PvpStartTipsModelView : WindowModelViewBase
    {
    }
}
