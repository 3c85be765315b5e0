/*
 * Connects the world map to the server. It turns viewport pushes into calls on the ViewportArea on
 * the same GameObject, and it asks for a new viewport when the view center moves far enough. Awake
 * caches that ViewportArea and passes OriginTransform to WorldMapHelper, so both are set before
 * Start registers the push handlers. Add and update pushes raise AreaDataReady after the store has
 * changed. Delete pushes only flag tiles, and ViewportArea's own LateUpdate reports them. Each
 * march event subscribed in OnEnable is forwarded as the inherited data-change event, and the
 * static OnMoveCityPoint sends a home move through MoveCity.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using UFramework;
using UnityEngine;
using Com.Albetro.Cod.Protocol;


namespace Assets.CustomAssets.Scripts.ModelView.World
{
    /**
     * 负责地图数据的加载
     * 其他视图组件通过ViewportArea获取已加载数据进行渲染显示
     */
    public class WorldMapModelView : ModelViewBase
    {
        /// <summary>
        /// Raised after add or update pushes and after a home move, once the shared tile store
        /// already holds the new data.
        /// </summary>
        public Action AreaDataReady;

        public Action<TilePoint> RefreshHomeFollow;

        //视口内容变更
        public static Action ViewportMoved;


        //移动城市
        public static Action<TilePoint> OnMoveCityPoint;

        [HideInInspector]
        public TilePoint MapSize;

		/// <summary>
		/// Copied into WorldMapHelper in Awake, so it has to be set before this object wakes.
		/// </summary>
		public Transform OriginTransform;

		[HideInInspector]
        public ViewportArea ViewportArea;


        //只进行一次地图组件的查找 提高效率
        protected void Awake()
        {
			WorldMapHelper.OriginTransform = OriginTransform;
			ViewportArea = GetComponent<ViewportArea>();
        }

        /// <summary>
        /// Every subscription made here is removed in OnDisable. A disabled map therefore ignores
        /// march events and home moves, while viewport pushes keep arriving.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            //行军列表信息同步
            EventHelper.OnMyMarchListUpdate += OnMarchListUpdate;
            //行军信息变化
            EventHelper.OnMyMarchInfoUpdate += OnMarchInfoUpdate;
            EventHelper.OnMyMarchInfoAdd += OnMarchInfoAdd;
            EventHelper.OnMyMarchInfoRemove += OnMarchInfoRemove;


            EventHelper.OnOtherMarchAdd += OnOtherMarchAdd;
            EventHelper.OnOtherMarchRemove += OnOtherMarchRemove;
            EventHelper.OnOtherMarchUpdate += OnOtherMarchUpdate;


            // OnMoveCityPoint is static, so a home move raised anywhere reaches every enabled
            // instance.
            OnMoveCityPoint += MoveCity;
        }



        private void OnDisable()
        {
            EventHelper.OnMyMarchListUpdate -= OnMarchListUpdate;
            EventHelper.OnMyMarchInfoUpdate -= OnMarchInfoUpdate;
            EventHelper.OnMyMarchInfoAdd -= OnMarchInfoAdd;
            EventHelper.OnMyMarchInfoRemove -= OnMarchInfoRemove;

            EventHelper.OnOtherMarchAdd -= OnOtherMarchAdd;
            EventHelper.OnOtherMarchRemove -= OnOtherMarchRemove;
            EventHelper.OnOtherMarchUpdate -= OnOtherMarchUpdate;


            OnMoveCityPoint -= MoveCity;
        }


        /// <summary>
        /// The push handlers are registered once in Start and removed only in OnDestroy, so pushes
        /// keep updating the tile store while disabled.
        /// </summary>
        protected void Start()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushViewportAdd, OnViewportAdd);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushViewportDel, OnViewportDel);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushViewportUpdate, OnViewportUpdate);
        }

        private void OnDestroy()
        {
            NoObjSingleton<PomeloClient>.Instance.Off(CmdWrapper.Types.CmdType.PushViewportAdd, OnViewportAdd);
            NoObjSingleton<PomeloClient>.Instance.Off(CmdWrapper.Types.CmdType.PushViewportDel, OnViewportDel);
            NoObjSingleton<PomeloClient>.Instance.Off(CmdWrapper.Types.CmdType.PushViewportUpdate, OnViewportUpdate);
        }

        private void MoveCity(TilePoint movePoint)
        {
            // The store is updated first, so listeners of AreaDataReady and RefreshHomeFollow read
            // the home at its new coordinate.
            ViewportArea.MoveCityTilePointData(movePoint);
            AreaDataReady.SafePostEvent();
            RefreshHomeFollow.SafePostEvent(movePoint);
        }


        private void OnMarchListUpdate(Dictionary<long, MarchInfo> marchDic)
        {
            SafePostDataChangeEvent();
        }

        private void OnMarchInfoUpdate(MarchInfo marchInfo)
        {
            SafePostDataChangeEvent();
        }

        private void OnMarchInfoAdd(MarchInfo marchInfo)
        {
            SafePostDataChangeEvent();
        }

        private void OnMarchInfoRemove(long marchId)
        {
            SafePostDataChangeEvent();
        }


        private void OnOtherMarchAdd(Dictionary<long, MarchInfo> marchs)
        {
            SafePostDataChangeEvent();
        }

        private void OnOtherMarchRemove(List<long> marchIds)
        {
            SafePostDataChangeEvent();
        }

        private void OnOtherMarchUpdate(MarchInfo marchInfo)
        {
            SafePostDataChangeEvent();
        }


        /// <summary>
        /// 删除视口数据
        /// </summary>
        /// <param name="data"></param>
        private void OnViewportDel(byte[] data)
        {
            var viewportData = PushViewportDel.Parser.ParseFrom(data);

            // No AreaDataReady is raised here. ViewportArea.LateUpdate reports the flagged tiles
            // through ViewportDataChanged.
            ViewportArea.DeleteData(viewportData);
        }

        /// <summary>
        /// 其他视口数据更新
        /// </summary>
        /// <param name="data"></param>
        private void OnViewportUpdate(byte[] data)
        {
            var viewportData = PushViewportUpdate.Parser.ParseFrom(data);

            ViewportArea.UpdateData(viewportData);

            AreaDataReady.SafePostEvent();
        }

        /// <summary>
        /// 新增视口数据
        /// </summary>
        /// <param name="data"></param>
        private void OnViewportAdd(byte[] data)
        {
            var viewportData = PushViewportAdd.Parser.ParseFrom(data);

            ViewportArea.AddData(viewportData);

            AreaDataReady.SafePostEvent();
        }

        [Obsolete]
        private void OnSyncAreaData(byte[] data) {
            ResViewport sp = ResViewport.Parser.ParseFrom(data);
            ViewportArea.FillWithData(sp);
            AreaDataReady.SafePostEvent();
        }

        public void UpdateAreaDataWithCenter(TilePoint center)
        {
            TilePoint viewPortCenter = ViewportArea.Center;
            // Skips the request while the new center is less than 15 tiles away in X and less than
            // 13 in Z, which is a quarter of XRange and ZRange. From center (100, 200), a move to
            // (114, 212) is ignored, while a move to (115, 200) recenters because 15 is not below
            // 15.
            if (Math.Abs(viewPortCenter.X - center.X) < 15 && Math.Abs(viewPortCenter.Z - center.Z) < 13)
            {
                return;
            }

            // The bounds move before ViewportMoved fires and before the request is sent, so
            // listeners already see the new area.
            ViewportArea.SetCenter(center);

            ViewportMoved.SafePostEvent();

            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyViewport, new ReqViewport
            {
                Coord = center.ToProto(),
                Width = ViewportArea.XRange,
                High = ViewportArea.ZRange
            });
        }

        /// <summary>
        /// 重连后需要重新获取附近视口数据
        /// </summary>
        public void OnReConnect()
        {
            // Requests data around PlayerData.CenterCoord rather than ViewportArea.Center. It does
            // not call SetCenter, so the local bounds stay unchanged.
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyViewport, new ReqViewport
            {
                Coord = PlayerData.CenterCoord.ToProto(),
                Width = ViewportArea.XRange,
                High = ViewportArea.ZRange
            });
        }


        private void LateUpdate()
        {
        }
    }
}
