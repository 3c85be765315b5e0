/*
 * Scout confirmation popup for a world point, bound to a DetectModelView whose CurrentPointData
 * supplies the owner name, coordinates and type. Each Refresh rewrites all texts, including a
 * travel time derived from the distance to the player's own coordinate. OnEnable attaches the
 * listeners and OnDisable detaches the same method groups, so reopening does not stack handlers.
 * Confirming sends a scout march request and closes the popup; the coordinate link and the
 * favorite button close every window first.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.CustomAssets.Scripts.View.Ui.World
{
    public class DetectView : Window<DetectModelView>
    {

        // 侦察界面
        [SerializeField]
        protected Text Title;
        [SerializeField]
        protected Text UserName;
        [SerializeField]
        protected Text CoordNum;
        [SerializeField]
        protected Text ResText;
        [SerializeField]
        protected Text ResNum;
        [SerializeField]
        protected Text TimeText;
        [SerializeField]
        protected Text TimeNum;
        [SerializeField]
        protected Button MaskBackBtn;
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected Button DetectBtn;

        [SerializeField]
        protected Image Icon;
        [SerializeField]
        protected Button AddFavorite;

        protected override void Refresh(object dataChangedInfos = null)
        {
            // Every refresh redraws the whole view from the model.
            InitUI();
        }

        void OnEnable()
        {
            Debug.Log(PlayerModel.PlayerData.Icon);
            MaskBackBtn.onClick.AddListener(CloseWindow);
            BackBtn.onClick.AddListener(CloseWindow);
            DetectBtn.onClick.AddListener(DetectGo);
            AddFavorite.onClick.AddListener(AddFavoriteClick);
        }

        void OnDisable()
        {
            MaskBackBtn.onClick.RemoveListener(CloseWindow);
            BackBtn.onClick.RemoveListener(CloseWindow);
            DetectBtn.onClick.RemoveListener(DetectGo);
            AddFavorite.onClick.RemoveListener(AddFavoriteClick);
        }
        void InitUI()
        {
            Title.text = LangUtil.GetString("UI_World_Button_Scout");
            DetectBtn.GetComponentInChildren<Text>().text = LangUtil.GetString("UI_World_Button_Scout");
            BackBtn.GetComponentInChildren<Text>().text = LangUtil.GetString("UI_Common_Cancel");

            UserName.text = this.ModelView.CurrentPointData.PlayerInfo.NickName;
            CoordNum.text = String.Format("({0},{1})", this.ModelView.CurrentPointData.Coord.X, this.ModelView.CurrentPointData.Coord.Z);
            // Makes the coordinate text a clickable link that runs OnCoordinateClick.
            CODUtil.CreateLink(CoordNum, OnCoordinateClick);
            ResText.text = LangUtil.GetString("IDS_Name_Scout_Cost");
            // The cost text is a fixed value, not read from the model.
            ResNum.text = "1000";
            TimeText.text = LangUtil.GetString("IDS_Name_Scout_Duration");

            // The march time is divided by 1000 before formatting, treating it as milliseconds.
            // For example, 95000 becomes 95 seconds, and integer division drops any remainder.
            TimeNum.text = CommonUtils.SecondToString((int)(CODUtil.GetMarchTimeByPoint(this.ModelView.CurrentPointData.Coord,PlayerModel.PlayerData.Coord))/1000);
        }

        void OnCoordinateClick()
        {
            // All windows and popups, this one included, are closed before GotoWorldPoint moves to
            // the coordinate.
            CODWindowManager.Instance.CloseAllWindowAndPopup();
            CommonViewUtil.GotoWorldPoint(this.ModelView.CurrentPointData.Coord);
        }


        void CloseWindow()
        {
            this.Close();
        }


        void DetectGo()
        {
            MarchAction ma = MarchAction.Scout;
            List<RectInfo> RectArray = new List<RectInfo>();
            // Sends a scout march with -1 as the third argument and an empty rect list. The window
            // closes right after sending, without waiting for a reply.
            RequestNetManager.StartMarch(this.ModelView.CurrentPointData.Coord.ToProto(), ma, -1, RectArray);
            this.Close();
        }

        //添加收藏点
        void AddFavoriteClick()
        {
            // Closes all other windows, builds a bookmark from the point's X/Z and type, and opens
            // the collection-mark popup with it.
            CODWindowManager.Instance.CloseAllWindowAndPopup();
            var pointData = this.ModelView.CurrentPointData;
            CollectionMarkInfo markInfo = new CollectionMarkInfo();
            markInfo.Coord = new TileCoordinate();
            markInfo.Coord.X = pointData.Coord.X;
            markInfo.Coord.Z = pointData.Coord.Z;
            markInfo.Tiletype = (int)pointData.Type;
            markInfo.Name = "Blank";
            if (null != pointData.ResData)
            {
                // Level is filled with the resource CfgId only for resource points; for other
                // points it keeps whatever a new CollectionMarkInfo holds.
                markInfo.Level = pointData.ResData.CfgId;
            }
            CODWindowManager.Instance.Open(UiViewEnum.CollectionMarkView, markInfo, WindowLayer.Popup, WindowAni.DefaultOpen);
        }
    }
}
