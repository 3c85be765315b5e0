/*
 * Shows a task reward item's localized name and description and how many of it are given. Refresh
 * takes the item id from the model's pair key, looks up that item's row in the item table, and
 * shows the pair value as the count.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    /// <summary>
    /// Popup with the name, description and count of a task reward item.
    /// </summary>
    public class TaskItemInfoView : Window<TaskItemInfoModelView>
    {
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text DescTxt;
        [SerializeField] protected Text CountTxt;
        [SerializeField] protected Button CloseBtn;

        private void Start()
        {
            // This is added in Start, which runs once, so the close listener is never added twice.
            CloseBtn.onClick.AddListener(() => Close());
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(ModelView.Item.Key);
            NameTxt.text = LangUtil.GetString(item.Name);
            DescTxt.text = LangUtil.GetString(item.Descript);
            CountTxt.text = ModelView.Item.Value.ToString();
        }
    }
}
