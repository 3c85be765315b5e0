/*
 * Models a player's request to start building in the client-side simulator: it checks a build
 * request, generates commands that are legal for the current player state, and applies an accepted
 * request. Candidates are found by brute force over every building type in the basic config table,
 * every cell of a 50 by 50 grid with X and Z from 0 to 49, and every BuildingDirection value, with
 * each combination checked through BuildingManager. GetParameterInfo narrows the same search one
 * parameter at a time, in the order TypeId, Direction, IsInstantFinish, X, Y. It reuses one
 * scratch message that the private Can* helpers change while probing. DirectUpdate charges the
 * cost, creates the level-1 building and posts a begin-build event.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// 建筑同步事件(建造)
    /// </summary>
    public class BuildingBuildSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// 协议数据(开始建造建筑)
        /// </summary>
        public NotifyBuildingBuild NotifyBuildingBuild;


        /// <summary>
        /// Each access builds a new tree with a single path TypeId, Direction, IsInstantFinish, X,
        /// Y; its depth order matches the indices in GetParameterInfo, where 0 is the type id and 4
        /// is the Y coordinate.
        /// </summary>
        protected override KeyDependency KeyDependency => new KeyDependency
        {
            Key = "BuildingBuildSyncEventData",
            ChildKeyDependencyList = new List<KeyDependency>
            {
                new KeyDependency
                {
                    Key = "TypeId",
                    ChildKeyDependencyList = new List<KeyDependency>
                    {
                        new KeyDependency
                        {
                            Key = "Direction",
                            ChildKeyDependencyList = new List<KeyDependency>
                            {
                                new KeyDependency
                                {
                                    Key = "IsInstantFinish",
                                    ChildKeyDependencyList = new List<KeyDependency>
                                    {
                                        new KeyDependency
                                        {
                                            Key = "X",
                                            ChildKeyDependencyList = new List<KeyDependency>
                                            {
                                                new KeyDependency
                                                {
                                                    // GetParameterInfo index 4 fills Position.Z for this
                                                    // key, because TileCoordinate positions here use X
                                                    // and Z.
                                                    Key = "Y"
                                                }
                                            }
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
            // The base class checks run first, so the building-specific check is skipped when they
            // already fail.
            if (!base.IsEventValid(playerData))
            {
                return false;
            }

            // Only a Success result code counts as valid; any other result code from the combined
            // build-condition check makes the event invalid.
            return BuildingManager.CheckBuildingBuildConditions(playerData, NotifyBuildingBuild) == CmdWrapper.Types.ResultCode.Success;
        }


        /// <summary>
        /// 获取当前事件所对应的玩家指令
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>玩家指令</returns>
        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Without a free build queue slot, no type is considered and no command is produced.
            if (!BuildingManager.CheckBuildingQueueCountVaild(playerData))
            {
                return null;
            }
            // Candidate types come from the keys of the basic building config table, in the
            // dictionary's enumeration order; the first type that yields a valid cell wins.
            Dictionary<int, BuildingBasic>.KeyCollection keys = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetAllItem().Keys;
            foreach (int typeId in keys)
            {
                if (BuildingManager.CheckBuildingTypeIdValid(playerData, typeId))
                {
                    bool isInstantFinish = false;
                    // Level 1 is looked up because DirectUpdate charges for and creates the
                    // building at level 1.
                    BuildingLevel buildingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(typeId, 1);
                    // Instant finish is the preferred mode when the level-1 build time is no
                    // longer than the free-time constant; a missing level row leaves it false.
                    if (buildingLevel != null && buildingLevel.BuildTime <= ClientSyncConsts.Building.BaseFreeTime)
                    {
                        isInstantFinish = true;
                    }
                    // If the preferred mode is rejected, the opposite mode is tried, and the type
                    // is skipped only when both are rejected; for example, a short build that
                    // cannot be finished instantly still falls back to a normal build.
                    if (!BuildingManager.CheckBuildingInstantFinishValid(playerData, typeId, isInstantFinish))
                    {
                        isInstantFinish = !isInstantFinish;
                        if (!BuildingManager.CheckBuildingInstantFinishValid(playerData, typeId, isInstantFinish))
                        {
                            continue;
                        }
                    }
                    // Scans X from 0 to 49 and, inside that, Z from 0 to 49, so the first valid
                    // cell in X-major order is used.
                    for (int i = 0; i != 50; ++i)
                    {
                        for (int j = 0; j != 50; ++j)
                        {
                            if (BuildingManager.CheckBuildingPositionVaild(playerData, typeId, i, j))
                            {
                                BuildingDirection[] directions = (BuildingDirection[])Enum.GetValues(typeof(BuildingDirection));
                                // This loop returns on its first pass, so only the first value of
                                // BuildingDirection is ever sent from here.
                                foreach (BuildingDirection direction in directions)
                                {
                                    NotifyBuildingBuild notifyBuildingBuild = new NotifyBuildingBuild { TypeId = typeId, IsInstantFinish = isInstantFinish, Position = new TileCoordinate { X = i, Z = j }, Direction = direction };
                                    // CmdData holds the protobuf-serialized message, and CmdType
                                    // labels it as a NotifyBuildingBuild.
                                    CmdWrapper ret = new CmdWrapper { CmdType = CmdWrapper.Types.CmdType.NotifyBuildingBuild, CmdData = notifyBuildingBuild.ToByteString() };
                                    // Logs the player id and the chosen message to the console
                                    // before returning.
                                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                                    Console.WriteLine(notifyBuildingBuild);
                                    return ret;
                                }
                            }
                        }
                    }
                }
            }
            // Null means that no combination of type, mode and cell passed, or that the config
            // table is empty.
            return null;
        }


        /// <summary>
        /// 获取符合当前条件的操作列表
        /// </summary>
        /// <param name="playerData">当前模拟器中的玩家数据</param>
        /// <returns>玩家指令列表</returns>
        public override List<CmdWrapper> GetAllUsableList(PlayerData playerData)
        {
            // Unlike GetUserAction, this builds every legal combination and does not check the
            // build queue count.
            List<CmdWrapper> cmdWrapperList = new List<CmdWrapper>();
            Dictionary<int, BuildingBasic>.KeyCollection keys = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetAllItem().Keys;
            foreach (int typeId in keys)
            {
                if (BuildingManager.CheckBuildingTypeIdValid(playerData, typeId))
                { 
                    bool isInstantFinish = false;
                    // Normal build is tried first; instant finish becomes the base mode only when
                    // normal build is rejected, and the type is skipped when neither mode is
                    // allowed.
                    if (!BuildingManager.CheckBuildingInstantFinishValid(playerData, typeId, false))
                    {
                        isInstantFinish = true;
                        if (!BuildingManager.CheckBuildingInstantFinishValid(playerData, typeId, true))
                        {
                            continue;
                        }
                    }
                    for (int i = 0; i != 50; ++i)
                    {
                        for (int j = 0; j != 50; ++j)
                        {
                            // Every valid cell yields entries for every direction: with N valid
                            // cells and D directions the list grows by N times D entries, or by 2
                            // times N times D when both modes are allowed.
                            if (BuildingManager.CheckBuildingPositionVaild(playerData, typeId, i, j))
                            {
                                BuildingDirection[] directions = (BuildingDirection[])Enum.GetValues(typeof(BuildingDirection));
                                foreach (BuildingDirection direction in directions)
                                {
                                    NotifyBuildingBuild notifyBuildingBuild = new NotifyBuildingBuild { TypeId = typeId, IsInstantFinish = isInstantFinish, Position = new TileCoordinate { X = i, Z = j }, Direction = direction };
                                    CmdWrapper ret = new CmdWrapper { CmdType = CmdWrapper.Types.CmdType.NotifyBuildingBuild, CmdData = notifyBuildingBuild.ToByteString() };

                                    cmdWrapperList.Add(ret);

                                    // Only the first command added to the whole list is printed;
                                    // later ones are not logged.
                                    if (cmdWrapperList.Count == 1)
                                    {
                                        Console.WriteLine(notifyBuildingBuild);
                                    }
                                    // When the base mode is already instant finish, there is no
                                    // second variant to add.
                                    if (isInstantFinish)
                                    {
                                        continue;
                                    }
                                    // With normal build as the base mode, an instant-finish
                                    // variant for the same cell and direction is added right after
                                    // it when that mode is also allowed.
                                    if (BuildingManager.CheckBuildingInstantFinishValid(playerData, typeId, true))
                                    {
                                        NotifyBuildingBuild notifyBuildingBuild1 = new NotifyBuildingBuild { TypeId = typeId, IsInstantFinish = true, Position = new TileCoordinate { X = i, Z = j }, Direction = direction };
                                        CmdWrapper ret1 = new CmdWrapper { CmdType = CmdWrapper.Types.CmdType.NotifyBuildingBuild, CmdData = notifyBuildingBuild1.ToByteString() };

                                        cmdWrapperList.Add(ret1);

                                        if (cmdWrapperList.Count == 1)
                                        {
                                            Console.WriteLine(notifyBuildingBuild1);
                                        }
                                    }
                                    notifyBuildingBuild.IsInstantFinish = false;
                                }
                            }
                        }
                    }
                }
            }
            // An empty list, never null, is returned when nothing qualifies.
            return cmdWrapperList;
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
            // For cases 0, 1, 3 and 4, Enums stays null when no candidate passes, so callers see
            // null rather than an empty list.
            ParameterInfo ret = new ParameterInfo { Key = key };
            // The scratch message starts with IsInstantFinish false, so cases 0 and 1 probe only
            // the normal-build mode.
            NotifyBuildingBuild notifyBuildingBuild = new NotifyBuildingBuild { IsInstantFinish = false };
            // The scratch event wraps this same message object, so every field set on
            // notifyBuildingBuild below changes what its IsEventValid checks; UpdateTime is copied
            // from the player data.
            BuildingBuildSyncEventData buildingBuildSyncEventData = new BuildingBuildSyncEventData { NotifyBuildingBuild = notifyBuildingBuild, UpdateTime = playerData.UpdateTime };
            switch (index)
            {
                // Index 0 offers each config type id that has at least one direction and cell
                // where a normal build passes IsEventValid.
                case 0:
                    Dictionary<int, BuildingBasic>.KeyCollection keys = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetAllItem().Keys;
                    foreach (int typeId in keys)
                    {
                        notifyBuildingBuild.TypeId = typeId;
                        if (CanTypeIdBuild(playerData, notifyBuildingBuild, buildingBuildSyncEventData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            ret.Enums.Add(typeId);
                        }
                    }
                    break;
                // Index 1 reads the chosen type id back from the first determined parameter, cast
                // from double, and offers each direction that has a valid cell.
                case 1:
                    notifyBuildingBuild.TypeId = (int)determinedParameters[0].Value;
                    BuildingDirection[] directions = (BuildingDirection[])Enum.GetValues(typeof(BuildingDirection));
                    foreach (BuildingDirection direction in directions)
                    {
                        notifyBuildingBuild.Direction = direction;
                        if (CanDirectionBuild(playerData, notifyBuildingBuild, buildingBuildSyncEventData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            ret.Enums.Add((int)direction);
                        }
                    }
                    break;
                // Index 2 always offers 0 for a normal build, and adds 1 only if an instant finish
                // passes for some cell with the chosen type and direction.
                case 2:
                    notifyBuildingBuild.TypeId = (int)determinedParameters[0].Value;
                    notifyBuildingBuild.Direction = (BuildingDirection)(int)determinedParameters[1].Value;
                    ret.Enums = new List<double> { 0 };
                    notifyBuildingBuild.IsInstantFinish = true;
                    if (CanDirectionBuild(playerData, notifyBuildingBuild, buildingBuildSyncEventData))
                    {
                        ret.Enums.Add(1);
                    }
                    break;
                // Index 3 offers the X values from 0 to 49 that have at least one valid Z.
                case 3:
                    notifyBuildingBuild.TypeId = (int)determinedParameters[0].Value;
                    notifyBuildingBuild.Direction = (BuildingDirection)(int)determinedParameters[1].Value;
                    // The flag arrives as a double, so it is compared with 1 within 0.0001: 1.0
                    // gives true, while 0.0 or any other value gives false.
                    notifyBuildingBuild.IsInstantFinish = Math.Abs(determinedParameters[2].Value - 1) < 0.0001;
                    for (int i = 0; i != 50; ++i)
                    {
                        if (CanYBuild(playerData, notifyBuildingBuild, i, buildingBuildSyncEventData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            ret.Enums.Add(i);
                        }
                    }
                    break;
                // Index 4 takes X from the fourth determined parameter and offers each Z from 0 to
                // 49 where the complete event passes IsEventValid.
                case 4:
                    notifyBuildingBuild.TypeId = (int)determinedParameters[0].Value;
                    notifyBuildingBuild.Direction = (BuildingDirection)(int)determinedParameters[1].Value;
                    notifyBuildingBuild.IsInstantFinish = Math.Abs(determinedParameters[2].Value - 1) < 0.0001;
                    notifyBuildingBuild.Position = new TileCoordinate { X = (int)determinedParameters[3].Value };
                    for (int i = 0; i != 50; ++i)
                    {
                        // Only Z changes on each pass; the TileCoordinate object built above is
                        // reused.
                        notifyBuildingBuild.Position.Z = i;
                        if (buildingBuildSyncEventData.IsEventValid(playerData))
                        {
                            if (ret.Enums == null)
                            {
                                ret.Enums = new List<double>();
                            }
                            ret.Enums.Add(i);
                        }
                    }
                    break;
                // Indices outside 0 to 4 have no parameter, so null is returned.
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
            // Charges the level-1 cost, passing the instant-finish flag along, before the building
            // is created.
            BuildingManager.SubAllCost(playerData, NotifyBuildingBuild.TypeId, 1, NotifyBuildingBuild.IsInstantFinish);
            // Creates the building at level 1, using the message's X and Z as the grid position
            // along with its direction and instant-finish flag.
            BuildingInfo ret = BuildingManager.CreateBuilding(playerData, NotifyBuildingBuild.TypeId, 1, NotifyBuildingBuild.Position.X, NotifyBuildingBuild.Position.Z, NotifyBuildingBuild.Direction, NotifyBuildingBuild.IsInstantFinish);
            // Posts the begin-build event with the newly created BuildingInfo through
            // FunUtil.SafePostEvent.
            FunUtil.SafePostEvent(EventHelper.BuildingBeginBuildAction, ret);
        }


        /// <summary>
        /// 判断TypeId是否可以建造
        /// </summary>
        /// <param name="playerData">玩家模拟器数据</param>
        /// <param name="notifyBuildingBuild">开始建造建筑消息体</param>
        /// <param name="buildingBuildSyncEventData">特定的开始建造建筑同步事件数据</param>
        /// <returns>是否可以建造TypeId</returns>
        private static bool CanTypeIdBuild(PlayerData playerData, NotifyBuildingBuild notifyBuildingBuild, SyncEventData buildingBuildSyncEventData)
        {
            // Both the type check and the check for the current instant-finish mode must pass
            // before any direction and cell is probed.
            if (BuildingManager.CheckBuildingTypeIdValid(playerData, notifyBuildingBuild.TypeId) && BuildingManager.CheckBuildingInstantFinishValid(playerData, notifyBuildingBuild.TypeId, notifyBuildingBuild.IsInstantFinish))
            {
                BuildingDirection[] directions = (BuildingDirection[])Enum.GetValues(typeof(BuildingDirection));
                foreach (BuildingDirection direction in directions)
                {
                    // Writes each direction into the shared message; on success the message keeps
                    // the direction and cell that passed, otherwise the last ones tried.
                    notifyBuildingBuild.Direction = direction;
                    if (CanDirectionBuild(playerData, notifyBuildingBuild, buildingBuildSyncEventData))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 判断Direction是否可以建造
        /// </summary>
        /// <param name="playerData">玩家模拟器数据</param>
        /// <param name="notifyBuildingBuild">开始建造建筑消息体</param>
        /// <param name="buildingBuildSyncEventData">特定的开始建造建筑同步事件数据</param>
        /// <returns>是否可以建造Direction</returns>
        private static bool CanDirectionBuild(PlayerData playerData, NotifyBuildingBuild notifyBuildingBuild, SyncEventData buildingBuildSyncEventData)
        {
            // Probes X from 0 to 49 for the message's current type, mode and direction; in the
            // worst case this means 2500 IsEventValid calls.
            for (int i = 0; i != 50; ++i)
            {
                if (CanYBuild(playerData, notifyBuildingBuild, i, buildingBuildSyncEventData))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 判断Y是否可以建造
        /// </summary>
        /// <param name="playerData">玩家模拟器数据</param>
        /// <param name="notifyBuildingBuild">开始建造建筑消息体</param>
        /// <param name="i">横坐标</param>
        /// <param name="buildingBuildSyncEventData">特定的开始建造建筑同步事件数据</param>
        /// <returns>是否可以建造</returns>
        private static bool CanYBuild(PlayerData playerData, NotifyBuildingBuild notifyBuildingBuild, int i, SyncEventData buildingBuildSyncEventData)
        {
            // For the fixed X value i, this scans Z from 0 to 49, replacing the message position
            // on each pass and stopping at the first valid cell.
            for (int j = 0; j != 50; ++j)
            {
                notifyBuildingBuild.Position = new TileCoordinate { X = i, Z = j };
                // The check goes through the event's own IsEventValid, which reads the message
                // just updated, so each probe runs the base checks as well as the build-condition
                // check.
                if (buildingBuildSyncEventData.IsEventValid(playerData))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
