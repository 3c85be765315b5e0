/*
 * Models moving an existing building to another cell in the client-side simulator. IsEventValid
 * looks up the building's type from its id and requires the type to be movable and the target cell
 * to be a valid position for it. DirectUpdate then moves the building and posts a finish-move
 * event with its info looked up again. No command is generated automatically, but GetParameterInfo
 * lists legal values one at a time in the order BuildingId, Direction, X, Y. It does this by
 * probing a scratch message over a 50 by 50 grid through the private Can* helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Com.Albetro.Cod.Protocol;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// 建筑同步事件(移动)
    /// </summary>
    public class BuildingMoveSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// 协议数据(移动建筑)
        /// </summary>
        public NotifyBuildingMove NotifyBuildingMove;


        /// <summary>
        /// Each access builds a new tree with a single path BuildingId, Direction, X, Y, matching
        /// GetParameterInfo indices 0 to 3; Y corresponds to TargetPosition.Z.
        /// </summary>
        protected override KeyDependency KeyDependency => new KeyDependency
        {
            Key = "BuildingMoveSyncEventData",
            ChildKeyDependencyList = new List<KeyDependency>
            {
                new KeyDependency
                {
                    Key = "BuildingId",
                    ChildKeyDependencyList = new List<KeyDependency>
                    {
                        new KeyDependency
                        {
                            Key = "Direction",
                            ChildKeyDependencyList = new List<KeyDependency>
                            {
                                new KeyDependency
                                {
                                    Key = "X",
                                    ChildKeyDependencyList = new List<KeyDependency>
                                    {
                                        new KeyDependency
                                        {
                                            Key = "Y"
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        };


        /// <summary>
        /// 判断事件数据是否合法
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>合法返回true,不合法返回false</returns>
        public override bool IsEventValid(PlayerData playerData)
        {
            // Base checks come first, and the move checks are skipped when they fail.
            if (!base.IsEventValid(playerData))
            {
                return false;
            }

            // The building's type id is resolved from its id so that the type-based checks below
            // can use it.
            int typeId = playerData.GetTypeIdByBuildingId(NotifyBuildingMove.BuildingId);
            // The position check also receives the building id; only TargetPosition is checked
            // here, and the message's Direction is not read.
            return
                BuildingManager.CheckBuildingMoveVaild(typeId) &&
                BuildingManager.CheckBuildingPositionVaild(playerData, typeId, NotifyBuildingMove.TargetPosition.X, NotifyBuildingMove.TargetPosition.Z, NotifyBuildingMove.BuildingId);
        }


        /// <summary>
        /// 获取当前事件所对应的玩家指令
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>玩家指令</returns>
        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // No move command is generated for this event type; null means there is nothing to
            // offer.
            return null;
        }


        /// <summary>
        /// 获取参数信息(连续参数放在最前面,其他随意排列)
        /// </summary>
        /// <param name="playerData">玩家模拟器数据</param>
        /// <param name="determinedParameters">已经确定的参数列表</param>
        /// <param name="index">当前需要获取具体参数信息的下标</param>
        /// <param name="key">key</param>
        public override ParameterInfo GetParameterInfo(PlayerData playerData, List<KeyValuePair<string, double>> determinedParameters, int index, string key)
        {
            ParameterInfo ret = new ParameterInfo { Key = key };
            // The scratch event wraps this same message, so each field written below changes what
            // its IsEventValid checks; UpdateTime comes from the player data.
            NotifyBuildingMove notifyBuildingMove = new NotifyBuildingMove();
            BuildingMoveSyncEventData buildingMoveSyncEventData = new BuildingMoveSyncEventData { NotifyBuildingMove = notifyBuildingMove, UpdateTime = playerData.UpdateTime };
            switch (index)
            {
                // Index 0 offers the id of each existing building that has at least one direction
                // and target cell passing IsEventValid.
                case 0:
                    foreach (long buildingId in playerData.BuildData.Select(buildData => buildData.BuildingId))
                    {
                        notifyBuildingMove.BuildingId = buildingId;
                        if (CanBuildingIdMove(playerData, notifyBuildingMove, buildingMoveSyncEventData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            // Building ids are long values stored in the list of doubles.
                            ret.Enums.Add(buildingId);
                        }
                    }
                    break;
                // Index 1 reads the building id back from the first determined parameter and
                // offers each direction that has a valid target cell.
                case 1:
                    notifyBuildingMove.BuildingId = (long)determinedParameters[0].Value;
                    BuildingDirection[] directions = (BuildingDirection[])Enum.GetValues(typeof(BuildingDirection));
                    foreach (BuildingDirection direction in directions)
                    {
                        notifyBuildingMove.Direction = direction;
                        if (CanDirectionMove(playerData, notifyBuildingMove, buildingMoveSyncEventData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            ret.Enums.Add((int)direction);
                        }
                    }
                    break;
                // Index 2 offers the X values from 0 to 49 that have at least one valid Z for the
                // chosen building and direction.
                case 2:
                    notifyBuildingMove.BuildingId = (long)determinedParameters[0].Value;
                    notifyBuildingMove.Direction = (BuildingDirection)(int)determinedParameters[1].Value;
                    for (int i = 0; i != 50; ++i)
                    {
                        if (CanYMove(playerData, notifyBuildingMove, i, buildingMoveSyncEventData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            ret.Enums.Add(i);
                        }
                    }
                    break;
                // Index 3 takes X from the third determined parameter and offers each Z from 0 to
                // 49 where IsEventValid passes.
                case 3:
                    notifyBuildingMove.BuildingId = (long)determinedParameters[0].Value;
                    notifyBuildingMove.Direction = (BuildingDirection)(int)determinedParameters[1].Value;
                    notifyBuildingMove.TargetPosition = new TileCoordinate { X = (int)determinedParameters[2].Value };
                    for (int i = 0; i != 50; ++i)
                    {
                        notifyBuildingMove.TargetPosition.Z = i;
                        if (buildingMoveSyncEventData.IsEventValid(playerData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            ret.Enums.Add(i);
                        }
                    }
                    break;
                // Indices outside 0 to 3 have no parameter, so null is returned.
                default:
                    return null;
            }
            return ret;
        }


        /// <summary>
        /// 直接更新玩家数据
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        protected override void DirectUpdate(PlayerData playerData)
        {
            // Moves the building to the target X and Z, cast to int, with the new direction.
            BuildingManager.MoveBuilding(playerData, NotifyBuildingMove.BuildingId, (int)NotifyBuildingMove.TargetPosition.X, (int)NotifyBuildingMove.TargetPosition.Z, NotifyBuildingMove.Direction);
            // The building info is looked up again by id after the move and posted with the
            // finish-move event.
            FunUtil.SafePostEvent(EventHelper.BuildingFinishMoveAction, playerData.GetBuildingInfoById(NotifyBuildingMove.BuildingId));
        }


        /// <summary>
        /// 判断BuildingId是否可以移动
        /// </summary>
        /// <param name="playerData">玩家模拟器数据</param>
        /// <param name="notifyBuildingMove">移动建筑消息体</param>
        /// <param name="buildingMoveSyncEventData">特定的移动建筑同步事件数据</param>
        /// <returns>是否可以移动BuildingId对应的建筑</returns>
        private static bool CanBuildingIdMove(PlayerData playerData, NotifyBuildingMove notifyBuildingMove, SyncEventData buildingMoveSyncEventData)
        {
            // Tries every direction in the shared message; on success the message keeps the
            // direction and target cell that passed.
            BuildingDirection[] directions = (BuildingDirection[])Enum.GetValues(typeof(BuildingDirection));
            foreach (BuildingDirection direction in directions)
            {
                notifyBuildingMove.Direction = direction;
                if (CanDirectionMove(playerData, notifyBuildingMove, buildingMoveSyncEventData))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 判断Direction是否可以移动
        /// </summary>
        /// <param name="playerData">玩家模拟器数据</param>
        /// <param name="notifyBuildingMove">移动建筑消息体</param>
        /// <param name="buildingMoveSyncEventData">特定的移动建筑同步事件数据</param>
        /// <returns>是否可以移动Direction</returns>
        private static bool CanDirectionMove(PlayerData playerData, NotifyBuildingMove notifyBuildingMove, SyncEventData buildingMoveSyncEventData)
        {
            // Probes X from 0 to 49; in the worst case this means 2500 IsEventValid calls for one
            // direction.
            for (int i = 0; i != 50; ++i)
            {
                if (CanYMove(playerData, notifyBuildingMove, i, buildingMoveSyncEventData))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 判断Y是否可以移动
        /// </summary>
        /// <param name="playerData">玩家模拟器数据</param>
        /// <param name="notifyBuildingBuild">移动建筑消息体</param>
        /// <param name="i">横坐标</param>
        /// <param name="buildingMoveSyncEventData">特定的移动建筑同步事件数据</param>
        /// <returns>是否可以移动</returns>
        private static bool CanYMove(PlayerData playerData, NotifyBuildingMove notifyBuildingBuild, int i, SyncEventData buildingMoveSyncEventData)
        {
            // For the fixed X value i, this scans Z from 0 to 49, replacing TargetPosition on each
            // pass and stopping at the first valid cell.
            for (int j = 0; j != 50; ++j)
            {
                notifyBuildingBuild.TargetPosition = new TileCoordinate { X = i, Z = j };
                if (buildingMoveSyncEventData.IsEventValid(playerData))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
