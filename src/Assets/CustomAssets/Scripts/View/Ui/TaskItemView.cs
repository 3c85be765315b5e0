/*
 * Shows one task row: each refresh copies the model view's task text into the label and its
 * finished flag into the toggle.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class TaskItemView : Window<TaskItemModelView>
    {
        [SerializeField] protected Text TaskText;
        [SerializeField] protected Toggle IsTaskFinishToggle;

        /// <summary>
        /// The change info is ignored, so the whole row is redrawn on every refresh.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            TaskText.text = ModelView.TaskInfo;
            IsTaskFinishToggle.isOn = ModelView.IsFinish;
        }
    }
}
