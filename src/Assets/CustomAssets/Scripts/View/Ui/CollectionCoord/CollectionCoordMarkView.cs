/*
 * A window for bookmarking a map tile. Start makes sure the model view holds a CollectionMarkInfo,
 * fills a default name from game data for resource and monster tiles, and calls Refresh to copy
 * the coordinates and name into the texts. Confirm reads the category from the toggle list and the
 * typed name, then sends ReqTileCoordMark through PomeloClient. On reply it adds the server's
 * record to PlayerModel and closes. CurMarkInfo and ModelView.CollectionCoord refer to the same
 * record, so a write through either is seen by both.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.View.World;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Google.Protobuf;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UFramework;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Foundation.Res;

namespace Assets.CustomAssets.Scripts.View.Ui.CollectionCoord
{
    using CollectionCoord = global::CustomAssets.Scripts.ModelView.Ui.CollectionCoord.CollectionCoordModleView;

    public class CollectionCoordMarkView : Window<CollectionCoord>
    {
        [SerializeField]
        protected Button ComfirmBtn;

        [SerializeField]
        protected Button CloseBtn;

        [SerializeField]
        protected Button BgColseBtn;

        [SerializeField]
        protected Text PointX;

        [SerializeField]
        protected Text PointY;

        [SerializeField]
        protected Text EditDesc;

        [SerializeField]
        protected Text ChooseText;

        [SerializeField]
        protected InputField InputMark;

        [SerializeField]
        protected Image Bg;

        /// <summary>
        /// Order matters: getIsOnToggleType maps the first toggle that is on to the mark type whose
        /// value equals its index.
        /// </summary>
        [SerializeField]
        protected List<Toggle> MarkToggleGroup;

        /// <summary>
        /// Set only for empty tiles in Start and null otherwise, which lets confirm keep the
        /// record's current name when the input box is empty.
        /// </summary>
        string OldName;

        private CollectionMarkInfo CurMarkInfo;

        #region Unity callback

        protected void Start()
        {
            ComfirmBtn.onClick.AddListener(OnComfirmCollection);
            BgColseBtn.onClick.AddListener(OnClose);

            // Creates an empty record when the window opens without one, so the rest of Start and
            // Refresh can read it.
            if (ModelView.CollectionCoord==null)
            {
                this.ModelView.CollectionCoord = new CollectionMarkInfo();
            }
            CurMarkInfo = this.ModelView.CollectionCoord;

            var info = this.ModelView.CollectionCoord;
            

            // Tiletype is an int cast to the enum, and any type not listed leaves the name
            // unchanged.
            switch ((WorldPointType)info.Tiletype)
            {

                case WorldPointType.PointtypeNone:
                    {
                        OldName = CurMarkInfo.Name;
                    }
                    break;
                case WorldPointType.PointtypeResourceOil:
                case WorldPointType.PointtypeResourceSteel:
                case WorldPointType.PointtypeResourceCan:
                case WorldPointType.PointtypeResourceTombarthite:
                    {
                        // For resource and monster tiles, Level is used as the row id in the game
                        // data table. A missing row leaves the name as it was.
                        var resData = GdsManager.Instance.GetGds<GdsResourceField>().GetItemById(CurMarkInfo.Level);

                        if (resData != null)
                        {
                            CurMarkInfo.Name = resData.Name.GetString();
                            this.ModelView.CollectionCoord.Name = CurMarkInfo.Name;
                        }
                    }
                    break;
                case WorldPointType.PointtypeUser:
                    {
                        //名字已经是一个组合名
                        CurMarkInfo.Name = CurMarkInfo.Name;
                    }
                    break;
                case WorldPointType.PointtypeMonster:
                    {

                        var monsterData = GdsManager.Instance.GetGds<GdsEnemyField>().GetItemById(CurMarkInfo.Level);

                        if (monsterData != null)
                        {
                           {
                                CurMarkInfo.Name = monsterData.Name.GetString();
                                this.ModelView.CollectionCoord.Name = CurMarkInfo.Name;
                            }
                        }
                    }
                    break;
            }

            // Called with no argument, so it only copies the current record into the UI.
            Refresh();
        }
        
        void OnClose()
        {
            Close(WindowAni.CloseAniNone);
        }

        void OnComfirmCollection()
        {
            if (ModelView.CollectionCoord == null)
            {
                return;
            }

            // The category comes from the toggle order and falls back to Preference when no toggle
            // is on.
            ModelView.CollectionCoord.Type = getIsOnToggleType();
            
            string markName = InputMark.text;

            // An empty box falls back to OldName, which is only set for empty tiles; other types
            // keep the record's current name.
            if (markName != string.Empty)
            {
                ModelView.CollectionCoord.Name = markName;
            }
            else
            {
                ModelView.CollectionCoord.Name = this.OldName ?? ModelView.CollectionCoord.Name;
            }
            
            
            ReqTileCoordMark req = new ReqTileCoordMark();
            // The whole record, with its updated type and name, is sent as Coord.
            req.Coord = ModelView.CollectionCoord;


            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqTileCoordMark, req, ResListCallBack);

        }

        void ResListCallBack(byte[] data)
        {
            // PlayerModel gets the server's parsed copy rather than the local record, and only
            // then does the window close.
            var pro = ReqTileCoordMark.Parser.ParseFrom(data);
            PlayerModel.PlayerData.AddCollectionCoord(pro.Coord);

            Close(WindowAni.CloseAniNone);
        }

        string getIsOnToggleName()
        {
            // Returns the tag of the first toggle that is on, or an empty string when none is on.
            foreach (var toggle in MarkToggleGroup)
            {
                if (toggle.isOn)
                {
                    return toggle.tag;
                }
            }

            return string.Empty;
        }

        CollectionMarkInfo.Types.CollectionMarkType getIsOnToggleType()
        {
            // For example, if the third toggle is the first one that is on, the result is the mark
            // type with value 2.
            for (int i = 0; i < MarkToggleGroup.Count; i++)
            {
                var toggle = MarkToggleGroup[i];
                if (toggle.isOn)
                {
                    return (CollectionMarkInfo.Types.CollectionMarkType)i;
                }
            }

            return CollectionMarkInfo.Types.CollectionMarkType.Preference;
        }

        #endregion

        #region Private


        /// <summary>
        /// A passed record replaces the current bookmark; the coordinate texts are only filled
        /// when Coord is set.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            // A passed object must be a CollectionMarkInfo, or the cast throws
            // InvalidCastException. It replaces the bound record in both references.
            if (dataChangedInfos != null)
            {
                this.ModelView.CollectionCoord = (CollectionMarkInfo)dataChangedInfos;
                CurMarkInfo = this.ModelView.CollectionCoord;
            }

            if (ModelView.CollectionCoord != null)
            {
                if (this.ModelView.CollectionCoord.Coord != null)
                {
                    PointX.text = this.ModelView.CollectionCoord.Coord.X.ToString();
                    PointY.text = this.ModelView.CollectionCoord.Coord.Z.ToString();
                }
                // The name is shown even when Coord is null, and the coordinate texts then keep
                // their earlier values.
                this.InputMark.text = this.ModelView.CollectionCoord.Name;
            }

        }
        #endregion
    }
}
