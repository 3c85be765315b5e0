/*
 * Window listing every outbuilding the player owns, so one can be placed in a slot of a building.
 * FillList creates a SubBuildRect for each entry of PlayerModel.PlayerData.OutBuildingDic. Clicks
 * arrive through the static SubBuildRect.SubBuildClick, which is subscribed only while the window
 * is enabled. A model view Id of 0 inserts the chosen outbuilding directly; any other Id asks
 * whether to use item 99 and then sends a change request. Both requests use ModelView.Data.Id and
 * ModelView.Index, and the window closes after sending either one.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using Com.Albetro.Cod.Protocol;
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Tip;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// UI_City_BagToBase
    /// </summary>
    public class SubBuildingListView : Window<SubBuildingListModelView>
    {
        [SerializeField] protected Button CloseBtn;
        [SerializeField] protected SubBuildRect Rect;
        [SerializeField] protected ScrollRect Scroll;

        private readonly List<SubBuildRect> _list = new List<SubBuildRect>();
        /// <summary>
        /// UId picked in SubBuildClick, kept until the dialog answer reaches Change.
        /// </summary>
        private long _tmpid;
        private void OnEnable()
        {
            SubBuildRect.SubBuildClick += SubBuildClick;
        }

        private void OnDisable()
        {
            SubBuildRect.SubBuildClick -= SubBuildClick;
        }

        private void SubBuildClick(long id)
        {
            if (ModelView.Id == 0)
            {
                PlayerNetManager.NotifyOutBuildingInset(ModelView.Data.Id, ModelView.Index, id);
                Close(WindowAni.CloseAniNone, null);
            }
            else
            {
                _tmpid = id;
                MessageBoxManager.Show(new MessageBoxInfo()
                {
                    Contents = LangUtil.GetString("替换后原件会被破坏，是否使用保护道具??"),
                    ConfirmText = "使用",
                    ConfirnAction = UseItemChange,
                    CancelText = "不使用",
                    CancelAction = DontUseItemChange
                });

            }
        }

        private void UseItemChange()
        {
            // Requires at least one of item 99. With none, a notice is shown whose confirm does
            // nothing, and the window stays open.
            int cont = PlayerModel.PlayerData.GetItemNumByCgfId(99);
            if (cont <= 0)
            {
                MessageBoxManager.Show(new MessageBoxInfo()
                {
                    Contents = LangUtil.GetString("没有保护道具??"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = Empty,
                });
            }
            else
            {
                var data = PlayerModel.PlayerData.GetProtoItemByCfgId(99);
                // The owned item's instance Id is sent, not its config id.
                Change(data.Id);
            }
        }

        private void Empty()
        {

        }
        
        private void DontUseItemChange()
        {
            // An item id of 0 is passed when no item is used.
            Change(0);
        }

        private void Change(long itemid)
        {
            PlayerNetManager.ChangeOutBuilding(ModelView.Data.Id, ModelView.Index, itemid, _tmpid);
            Close(WindowAni.CloseAniNone, null);
        }

        private void Start()
        {
            CloseBtn.onClick.AddListener(OnCloseClick);

            FillList();
        }

        private void FillList()
        {
            // Existing rows are destroyed first, so calling FillList again does not duplicate
            // entries.
            foreach (var v in _list)
            {
                Destroy(v.gameObject);
            }
            _list.Clear();
            foreach (var v in PlayerModel.PlayerData.OutBuildingDic)
            {
                var item = Utility.AddChildAsLastSibling(Rect, Scroll.content);
                // Every row is given the building id 101, which selects the function entry
                // GetFunctionDetails shows.
                item.SetData(v.Value, 101);
                _list.Add(item);
            }
        }

        private void OnCloseClick()
        {
            Close(WindowAni.CloseAniNone, null);
        }
        
        protected override void Refresh(object dataChangedInfos = null)
        {
            
        }
    }
}
