using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    /// <summary>
    /// The task window's model view: the window reads the player's tasks and activity itself.
    /// </summary>
    public class TaskModelView : WindowModelViewBase
    {
    }
}
