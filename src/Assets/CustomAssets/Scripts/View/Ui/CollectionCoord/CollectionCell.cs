/*
 * Shows one saved map bookmark as a list row and turns its buttons and name field into server
 * requests. SetData must be called first: it stores the record in CurMarkInfo, which each handler
 * checks before acting, and fills the name, coordinates and icon. Delete and rename send the
 * record through the PomeloClient singleton, and their callbacks update PlayerModel's bookmark
 * list. A finished delete raises the static OnRefreshClick so the owning list can rebuild its
 * rows. Go-to posts WorldMapView.GotoTile with the bookmark's tile.
 */
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.Player;
using Google.Protobuf;
using Assets.CustomAssets.Scripts.View.World;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using UnityEngine.EventSystems;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;

namespace Assets.CustomAssets.Scripts.View.Ui.CollectionCoord
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class CollectionCell : MonoBehaviour
    {
        /// <summary>
        /// Static, so one subscription covers every cell, and CollectionListView hooks it while
        /// enabled. It is raised through Utility.SafePostEvent after a delete reply.
        /// </summary>
        public static Action OnRefreshClick;

        [SerializeField]
        protected InputField NameTxt;

        [SerializeField]
        protected Text DesTxt;

        [SerializeField]
        protected Image Icon;

        [SerializeField]
        protected Button ShareBtn;

        [SerializeField]
        protected Button DeleteBtn;

        [SerializeField]
        protected Text PointX;

        [SerializeField]
        protected Text Point;

        [SerializeField]
        protected Button GoToBtn;

        /// <summary>
        /// Set only by SetData and null until then; the handlers return early while it is null.
        /// </summary>
        CollectionMarkInfo CurMarkInfo = null;

        /// <summary>
        /// Listeners are added once here, so the button and field references must already be
        /// assigned in the Inspector.
        /// </summary>
        void Start()
        {
            ShareBtn.onClick.AddListener(OnShareClick);

            DeleteBtn.onClick.AddListener(OnDeleteClick);

            NameTxt.onEndEdit.AddListener(OnEditEnded);

            GoToBtn.onClick.AddListener(OnGoToClick);
        }


        void OnShareClick()
        {
            if(CurMarkInfo== null)
            {
                return;
            }
        }


        void OnDeleteClick()
        {
            if (CurMarkInfo == null)
            {
                return;
            }

            ReqTileCoordDel req = new ReqTileCoordDel();
            req.Coord = CurMarkInfo;
            
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqTileCoordDel, req, ReqDelCallBack);
        }

        void OnEditEnded( string s)
        {
            // No request is sent when no record is bound, the edit is empty, or the name is
            // unchanged, so leaving the field without editing sends nothing.
            if(CurMarkInfo== null || s == string.Empty || CurMarkInfo.Name == s)
            {
                return;
            }

            // The bound record is renamed before the server replies, and the callback then hands
            // the server's copy to PlayerModel.
            CurMarkInfo.Name = s;
            ReqTileCoordDel req = new ReqTileCoordDel();
            req.Coord = CurMarkInfo;

            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqTileCoordChange, req, ReqChangeCallBack);


        }


        void ReqDelCallBack(byte[] data)
        {
            // Removes the bound record itself; the response bytes are not parsed.
            PlayerModel.PlayerData.RemoveCollectionCoord(CurMarkInfo);
            Utility.SafePostEvent(OnRefreshClick);
            

        }

        void ReqChangeCallBack(byte[] data)
        {
            // The reply is parsed as ReqTileCoordChange, and its Coord is passed to PlayerModel to
            // update the stored entry.
            var pro = ReqTileCoordChange.Parser.ParseFrom(data);

            PlayerModel.PlayerData.ChangeOneCollectionData(pro.Coord);
            
        }

        void OnGoToClick()
        {
            if (CurMarkInfo == null)
            {
                return;
            }

            if (CurMarkInfo.Coord == null)
            {
                return;
            }

            // TilePoint is built from X and Z, the same pair SetData shows as the coordinate text.
            Utility.SafePostEvent(WorldMapView.GotoTile, new TilePoint(CurMarkInfo.Coord.X, CurMarkInfo.Coord.Z));

        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        public void SetData(CollectionMarkInfo info)
        {
            CurMarkInfo = info;

            NameTxt.text = info.Name;
            // Requires info.Coord to be set. For example, X 23 and Z 100 show as (23,100).
            PointX.text = "(" + info.Coord.X + "," + info.Coord.Z +")";
            
            string iconName = "icon_grassland";
            // Tiletype is an int cast to WorldPointType, and any type not listed here keeps the
            // grassland icon set above.
            switch ((WorldPointType)info.Tiletype)
            {
                case WorldPointType.PointtypeMonster:
                    iconName = "icon_world_monster";
                    break;
                case WorldPointType.PointtypeUser:
                    iconName = "icon_city";
                    break;
                case WorldPointType.PointtypeResourceCan:
                    iconName = "icon_FoodManufacturer";
                    break;
                case WorldPointType.PointtypeResourceOil:
                    iconName = "icon_refinery";
                    break;
                case WorldPointType.PointtypeResourceSteel:
                    iconName = "icon_SteelPlant";
                    break;
                case WorldPointType.PointtypeResourceTombarthite:
                    iconName = "icon_tombarthite";
                    break;
                default:
                    break;
            }

            // The name is resolved to a full path and loaded as a Sprite. The global:: prefix is
            // needed because Assets is also this namespace's root.
            string iconPath = FileUtil.GetFileFullPath(iconName);
            Icon.sprite = global::Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(iconPath);

        }
    }
}
