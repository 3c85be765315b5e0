using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui
{
    /// <summary>
    /// One task row: the task's text and whether it is finished.
    /// </summary>
    public class TaskItemModelView : WindowModelViewBase
    {
        public string TaskInfo;
        public bool IsFinish;
    }
}
