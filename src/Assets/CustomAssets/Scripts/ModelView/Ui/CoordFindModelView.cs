/*
 * Declares a window model view type that adds nothing to WindowModelViewBase.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    public class CoordFindModelView : WindowModelViewBase
    {
    }
}
