/*
 * Shared world map state: the bounds checked by WorldMapHelper.IsCrossBorder, the selected tile,
 * the current PVP and mail payloads, and flags with a target tile that tell the map view where to
 * move.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using System;
using UnityEngine.Networking;

namespace Assets.CustomAssets.Scripts.Model.World
{
    public class WorldMapData : NoObjSingleton<WorldMapData>
    {
        /// <summary>
        /// Inclusive upper bounds, paired with the minimums below. With the defaults, X and Z from
        /// 0 to 1500 are inside.
        /// </summary>
        public int WorldMapMaxWidth = 1500;
        public int WorldMapMaxHeight = 1500;

        public TilePoint MapCenterPoint = new TilePoint(0, 0);

        public bool IsShowWroldPointDev = false;

        public TilePoint SelectedCoord;

        public ReqBattleInfo CurrentPvpData;
        public ProtoMailInfo CurrentMailData;

        public int WorldMapMinX = 0;

        public int WorldMapMinY = 0;

        public static Action LoadSceneCompleteEventCommon;

        /// <summary>
        /// 标识主城移动到地图视野中心位置（主界面主城图标点击）
        /// </summary>
        public bool IsMoveCity;

        /// <summary>
        /// 标识移动到指定点的视野位置
        /// </summary>
        public bool IsMoveToPoint;

        public TilePoint MoveToPoint = new TilePoint(0, 0);

    }
}
