/*
 * Declares a window model view that adds no members to its base class.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.Home
{
    public class BuildQueueHomeModelView : WindowModelViewBase
    {
    }
}
