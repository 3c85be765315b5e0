/*
 * Window that lists the items able to speed up or recall a march and counts down to the march's
 * end. Refresh picks the title by view type and destroys every child of the scroll content. It
 * then collects item configs either by speed type or by behavior name, sorts them by Id and adds
 * one MarchSpeedupCell per config from the template. UpdateTime runs from Refresh and then every
 * frame. It updates the remaining-time text and progress slider, and closes the window once the
 * march is over.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui.MarchSpeedupModelView;
using Assets.CustomAssets.Scripts.View.UiManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.MarchSpeedupView
{
    public class MarchSpeedupView : Window<MarchSpeedupModelView>
    {
        [SerializeField] protected Text TitleText;
        [SerializeField] protected Text TimeText;
        [SerializeField] protected Transform ScrollContent;
        [SerializeField] protected MarchSpeedupCell SpeedUpCell;
        [SerializeField] protected Slider TimeSlider;
        [SerializeField] protected Button BackButton;

        protected override void Refresh(object dataChangedInfos = null)
        {
            // With no current data, Refresh leaves the window's contents as they were.
            if (ModelView.CurrentData != null)
            {
                string title = "IDS_World_Acceleration";
                if (ModelView.CurrentData.ViewType == MarchViewType.MarchRecall)
                {
                    title = "IDS_Button_Troop_Back";
                }
                TitleText.text = LangUtil.GetString(title);
                // Children are walked from the last index down to zero while each is destroyed.
                for (int i = ScrollContent.childCount - 1; i >= 0; i--)
                {
                    Destroy(ScrollContent.GetChild(i).gameObject);
                }
                List<UFramework.Item> itemList = null;
                if (ModelView.CurrentData.UseItemBehavior == ItemBehavior.SpeedItem)
                {
                    SpeedType type = ModelView.CurrentData.Speedtype;
                    itemList = PlayerModel.PlayerData.GetGdsItemBySpeedType(type);
                }
                else
                {
                    itemList = PlayerModel.PlayerData.GetGdsItemByBehavior(ModelView.CurrentData.UseItemBehavior.ToString());
                }
                // Sorted ascending by Id, so the list order does not depend on the order the
                // player data returns.
                itemList.Sort(ProtoItemSort);
                foreach (var item in itemList)
                {
                    MarchSpeedupCell cell = SpeedUpCell.AddChildAsLastSibling<MarchSpeedupCell>(ScrollContent);
                    // A cell whose item the player does not own hides itself, so the visible list
                    // shows only owned items.
                    cell.SetData(item,ModelView.CurrentData.March.MarchId,ModelView.CurrentData.ViewType);
                }
                TimeSlider.value = 0;
                TimeSlider.minValue = 0;
                UpdateTime();
            }
        }

        protected void  Update()
        {
            UpdateTime();
        }

        private void UpdateTime()
        {
            if (ModelView.CurrentData == null)
                return;
            // The cast applies to the difference, and integer division then truncates toward zero.
            // A difference of 12500 gives 12 seconds, while -500 gives 0, so the window stays open
            // until the end time is at least a full second past.
            int time = (int)( ModelView.CurrentData.March.EndTime - Utility.GetServerTime()) / 1000;
            if (time < 0)
            {
                Close(WindowAni.CloseAniNone);
                return ;
            }
            TimeText.text = CommonUtils.SecondToString(time);
            // Fraction of the march already elapsed. With TotalTime 60000 and 12 seconds left,
            // (60000 - 12000) / 60000 = 0.8.
            float s = (ModelView.CurrentData.March.TotalTime - time * 1000f) /ModelView.CurrentData.March.TotalTime;
            TimeSlider.value = s;
        }
        
        protected void OnEnable()
        {
            BackButton.onClick.AddListener(OnClickClose);
        }

        protected void OnDisable()
        {
            BackButton.onClick.RemoveListener(OnClickClose);
        }

        private void OnClickClose()
        {
            Close(WindowAni.CloseAniNone);
        }
        
        private int ProtoItemSort(UFramework.Item a, UFramework.Item b)
        {
            if (a.Id > b.Id)
            {
                return 1;
            }
            if (a.Id < b.Id)
            {
                return -1;
            }
            return 0;
        }
    }
}
