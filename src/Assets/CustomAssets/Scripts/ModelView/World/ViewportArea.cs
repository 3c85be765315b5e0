/*
 * Keeps the client's cache of world-map tiles around the view and applies server viewport pushes
 * to it. All reads and writes go through one ViewportData taken from a singleton in Awake, so
 * every instance of this component shares the same tile store. An add or update push either
 * changes a stored tile in place or creates it. A player home tile also creates its surrounding
 * function-building tiles, which point back to the home through BasePointData. Deletes only flag
 * tiles, and LateUpdate turns any flagged or dirty tile into one ViewportDataChanged notification
 * per frame. Moving the player's home removes the old home and its neighbours before re-adding
 * them at the new coordinate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network;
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
    public class ViewportArea : ModelViewBase
    {
        /// <summary>
        /// Full width and height of the viewport in tiles. SetCenter spans half of each on either
        /// side of the center, and these values are sent to the server as the requested size.
        /// </summary>
        public const int XRange = 60;
        public const int ZRange = 52;

        /// <summary>
        /// Set only by SetCenter. Together with RightBottom it forms the inclusive bounds tested by
        /// Contains.
        /// </summary>
        [HideInInspector]
        public TilePoint LeftTop;

        [HideInInspector]
        public TilePoint RightBottom;

        [HideInInspector]
        public TilePoint Center;

        //数据变化回调
        public Action ViewportDataChanged;

        /// <summary>
        /// Shared store assigned in Awake. It is null until Awake has run, so no method here works
        /// before then.
        /// </summary>
        private ViewportData _data;
        public ViewportData PointsData
        {
            get
            {
                return _data;
            }
        }

        //删除某个视口数据中的某个坐标index
        public static Action<TilePoint> OnDeleteCacheTilePoint;

        public void Awake () {
            _data = NoObjSingleton<ViewportData>.Instance;
        }

        /// <summary>
        /// Recenters the bounds with 30 tiles on each side in X and 26 in Z, giving a 61 by 53 tile
        /// inclusive box. For example, center (100, 200) gives LeftTop (70, 174) and RightBottom
        /// (130, 226). No data is loaded here.
        /// </summary>
        public void SetCenter(TilePoint center){
			Center = center;

			LeftTop.X = Center.X - 30;
			LeftTop.Z = Center.Z - 26;

			RightBottom.X = Center.X + 30;
			RightBottom.Z = Center.Z + 26;
		}


        /// <summary>
        /// Merges an add push. A coordinate that is already stored is treated as an update, so a
        /// repeated add never creates a second entry.
        /// </summary>
        public void AddData(PushViewportAdd viewportData)
        {
            
            foreach (WorldPoint point in viewportData.Point)
            {
                TilePoint coord = new TilePoint(point.Coord);
        
                
                if (_data.Has(coord))
                {
                    UpdateSamePointData(point);
        
                }
                else
                {
                    TilePointData tilePointData = new TilePointData
                    {
                        Coord = coord,
                        Type = point.Type,
                        UUID = point.UUID,
                        HostUUID = point.HostUUID,
                        PlayerInfo = point.PlayerMsg,
                        MonsterData = point.MonsterMsg,
                        ResData = point.ResourceField
                    };
        
                    // A server tile is its own base. The function-building neighbours created
                    // later point here instead.
                    tilePointData.BasePointData = tilePointData;
        
                    _data.Add(coord, tilePointData);
        
                    // Only player home tiles get neighbour entries. Only the player's own home is
                    // remembered as SelfWorldPointData, which MoveCityTilePointData later relies
                    // on.
                    if (tilePointData.Type == WorldPointType.PointtypeUser)
                    {
                        AddFunBuildPoint(tilePointData);
                        
                        if (WorldMapHelper.IsSelf(tilePointData)){
                            PlayerData.SelfWorldPointData = tilePointData;
                        }
                    }
                }   
            }
    
        }


        /// <summary>
        /// serverData.MoveHomeId 这个是玩家主城迁移过来的 位置坐标 迁移只有主城一种情况 应该是覆盖式
        /// </summary>
        /// <param name="movePoint"></param>
        public void MoveCityTilePointData(TilePoint movePoint) {
            // This must run before SetSelfPoint below, because it finds the old home through the
            // player's stored self point.
            RemoveSelfPointData();    //先移除自己的所有数据  
            // The object is still held here after it has been removed from the store, so the same
            // instance, with its UUID and player info, is registered again at the new coordinate.
            TilePointData pointData = PlayerData.SelfWorldPointData;

            _data.ResetPointData(movePoint, pointData);
            pointData.Coord = movePoint;
            pointData.ForceRemoveCache = true;

            PlayerData.SelfWorldPointData = pointData;


            // Force mode replaces whatever already occupies the tiles around the new home instead
            // of keeping it.
            AddFunBuildPoint(pointData, true);

            PlayerModel.PlayerData.SetSelfPoint(movePoint);

            // Raised directly rather than waiting for LateUpdate to find a dirty flag.
            Utility.SafePostEvent(ViewportDataChanged);
        }


        //对于服务器端通知的数据 有不存在的丢弃 如果存在的直接更新
        public void UpdateData(PushViewportUpdate viewportData)
        {
            
            // Update pushes never create tiles. A coordinate that is not already cached is
            // dropped.
            foreach (var point in viewportData.Point)
            {
                TilePoint coord = new TilePoint(point.Coord);
                //该点不在数据中过滤
                if (!_data.Has(coord))
                {
                    continue;
                }
                //该点在数据中更新                              
                UpdateSamePointData(point);
                
            }
    
        }

        /// <summary>
        /// Callers check that the coordinate is stored first, because the GetPoint result is used
        /// without a null check. Type, owner and payload fields are overwritten, but UUID is kept.
        /// </summary>
        private void UpdateSamePointData(WorldPoint worldPoint)
        {
            var coord = new TilePoint(worldPoint.Coord);
            var pointData = _data.GetPoint(coord);
            //对于建筑物类型的数据 如果原始类型和后来的不一样 移除所有周围施展点的数据
            if (pointData.Type != worldPoint.Type && pointData.IsBuildType())
            {
                RemovePlayerNeighBours(coord);
            }


            pointData.HostUUID = worldPoint.HostUUID;
            pointData.Type = worldPoint.Type;
            pointData.PlayerInfo = worldPoint.PlayerMsg;
            pointData.MonsterData = worldPoint.MonsterMsg;
            pointData.ResData = worldPoint.ResourceField;
            // LateUpdate picks this flag up and raises ViewportDataChanged.
            pointData.IsDirty = true;
        }

        /// <summary>
        /// Deletion only sets MarkDel and leaves the tile in the store. Coordinates that are not
        /// cached are ignored. Neighbour entries of a building tile are removed at once.
        /// </summary>
        public void DeleteData(PushViewportDel data)
        {
            foreach (TileCoordinate tileCoordinate in data.Coord)
            {
                TilePoint coord = new TilePoint(tileCoordinate);
                var pointData = _data.GetPoint(coord);
                if (pointData != null)
                {
                    pointData.MarkDel = true;
                    if (pointData.IsBuildType())
                    {
                        RemovePlayerNeighBours(coord);
                    }
                }
            }
        }

        [Obsolete]
        public void FillWithData(ResViewport viewportData)
        {
            //公共数据org
            var org = viewportData.Point.ToDictionary(point => new TilePoint(point.Coord));

            // Every cached tile missing from the full response is flagged for deletion.
            // ToDictionary above throws if the response repeats a coordinate.
            foreach (var viewportPoint in _data.Points)
            {
                //目标移除
                if (!org.ContainsKey(viewportPoint.Key)){

                    //被移除点标记
                    viewportPoint.Value.MarkDel = true;
                }
            }

            //添加和变更
            foreach (WorldPoint point in viewportData.Point)
            {
                //该点的坐标信息
                TilePoint coord = new TilePoint(point.Coord);

                //原始数据
                var pointData = _data.GetPoint(coord);
                // Existing tiles keep their Type and UUID here, unlike UpdateSamePointData, which
                // also overwrites Type.
                if (pointData != null)
                {
                    pointData.HostUUID = point.HostUUID;
            
                    pointData.PlayerInfo = point.PlayerMsg;
                    pointData.MonsterData = point.MonsterMsg;
                    pointData.ResData = point.ResourceField;
                    pointData.IsDirty = true;
                }
                else
                {
                    TilePointData tilePointData = new TilePointData();

                    tilePointData.Coord = coord;
                    tilePointData.Type = point.Type;
                    tilePointData.UUID = point.UUID;
                    tilePointData.HostUUID = point.HostUUID;

                    tilePointData.PlayerInfo = point.PlayerMsg;
                    tilePointData.MonsterData = point.MonsterMsg;
                    tilePointData.ResData = point.ResourceField;

                    tilePointData.BasePointData = tilePointData;
                    _data.Add(coord, tilePointData);

                    // Unlike AddData, this path does not record SelfWorldPointData.
                    if (tilePointData.Type == WorldPointType.PointtypeUser)
                    {
                        //加入功能建筑点
                        AddFunBuildPoint(tilePointData);
                    }
                }

            }
        }


        /// <summary>
        /// 主城加功能点
        /// </summary>
        /// <param name="basePointData"></param>
        private void AddFunBuildPoint(TilePointData basePointData, bool ForceRemoveCache = false)
        {
            //生成该关联对象数据
            List<TilePoint> neighbours = WorldMapHelper.GetNeighbours(basePointData.Coord);

            // The i-th neighbour gets function type UserFun(i+1), so the first neighbour is
            // UserFun1. Enum.Parse throws if GetNeighbours returns more tiles than there are
            // UserFun members.
            for (int i = 0; i < neighbours.Count; i++)
            {
                int index = i + 1;
                WorldCastleFunType castleFunType = (WorldCastleFunType)Enum.Parse(typeof(WorldCastleFunType), "UserFun" + index);
                TilePoint neighbour = neighbours[i];

                // With force off, an occupied neighbour tile is left as it is. With force on, it
                // is removed and replaced, and the new entry carries the flag as well.
                if (ForceRemoveCache)
                {
                    if (_data.Has(neighbour))
                    {
                        _data.RemovePointData(neighbour);
                    }
                }
                else
                {
                    if (_data.Has(neighbour))
                    {
                        continue;
                    }
                }



                // Neighbour entries copy the home's Type and HostUUID and get a UUID derived from
                // their own coordinate.
                TilePointData data = new TilePointData
                {
                    Coord = neighbour,
                    Type = basePointData.Type,
                    //关联附属建筑点不是服务器返回的关联点位置，所以不存在关联的UUID 为了方便可以根据左标做一个规则关系
                    UUID = GetTileUid(neighbour),
                    HostUUID = basePointData.HostUUID,
                    BasePointData = basePointData,
                    CastleFunType = castleFunType,
                    ForceRemoveCache = ForceRemoveCache
                };

                //추가
                _data.Add(neighbour, data);
            }
        }

        /// <summary>
        /// Does nothing if the player's current home coordinate is not cached.
        /// </summary>
        public void RemoveSelfPointData()
        {
            TilePoint removeCoord = PlayerModel.PlayerData.GetSelfWorldPoint();
            if (_data.Has(removeCoord))
            {
                RemovePlayerPointData(removeCoord);
            }
        }

        //removeCoord是玩家的主城
        private void RemovePlayerPointData(TilePoint removeCoord)
        {
            if (!_data.Has(removeCoord))
            {
                return;
            }

            //删除周边附属点建筑的缓存
            RemovePlayerNeighBours(removeCoord);

            //删除主城缓存
            _data.RemovePointData(removeCoord);

            // Raised for the home after it and its neighbours are gone, so listeners receive the
            // neighbour coordinates first.
            FunUtil.SafePostEvent(OnDeleteCacheTilePoint, removeCoord);

        }

        private void RemovePlayerNeighBours(TilePoint removeCoord)
        {
            List<TilePoint> neighbours = WorldMapHelper.GetNeighbours(removeCoord);
           
            for (int i = 0; i < neighbours.Count; i++)
            {
                TilePoint neighbour = neighbours[i];
                if (_data.Has(neighbour))
                {
                    _data.RemovePointData(neighbour);
                }

                // Posted for every neighbour coordinate, whether or not it was cached.
                FunUtil.SafePostEvent(OnDeleteCacheTilePoint, neighbour);
            }
        }


        /// <summary>
        /// 自动生成UID
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        private int GetTileUid(TilePoint coord)
        {
            // Zero-pads X and Z to four digits and joins them, so (12, 345) becomes "00120345" and
            // parses to 120345. Coordinates from 0 to 9999 give distinct IDs. A negative value
            // puts a minus sign in the middle of the string, and int.Parse throws a
            // FormatException.
            string tmpStr = $"{coord.X:D4}{coord.Z:D4}";
            return int.Parse(tmpStr);
        }


        public bool Contains(TilePoint p)
        {
            // Bounds are inclusive on all four edges.
            return p.X >= LeftTop.X && p.X <= RightBottom.X && p.Z >= LeftTop.Z && p.Z <= RightBottom.Z;

        }

        //数据变化则检查，变化触发通知
        public void LateUpdate()
        {
       
            // Sends at most one notification per frame, however many tiles changed. MarkDel and
            // IsDirty are not reset here, so the event repeats every frame while any tile keeps
            // either flag set.
            foreach (KeyValuePair<TilePoint, TilePointData> v in _data.Points)
            {
                if (v.Value.MarkDel)
                {
                    Utility.SafePostEvent(ViewportDataChanged);
                    break;
                }

                if (v.Value.IsDirty)
                {
                    Utility.SafePostEvent(ViewportDataChanged);
                    break;
                }
            }
        }
    }

}
