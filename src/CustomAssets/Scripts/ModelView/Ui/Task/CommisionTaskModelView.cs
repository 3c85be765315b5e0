/*
 * Declares a window model view that adds no members to its base.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;




namespace CustomAssets.Scripts.ModelView.Ui.Task
{
    public class CommisionTaskModelView:WindowModelViewBase
    {

    }
}
