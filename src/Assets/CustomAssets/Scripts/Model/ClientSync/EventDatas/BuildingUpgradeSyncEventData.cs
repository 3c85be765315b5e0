/*
 * Starts building upgrades and describes their parameters. GetUserAction walks the player's
 * buildings and returns an upgrade command for the first one that passes BuildingManager's checks,
 * trying a normal upgrade before an instant one. GetParameterInfo lists the legal values of each
 * parameter by running IsEventValid on a scratch event. DirectUpdate deducts the cost, starts the
 * upgrade and posts an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class BuildingUpgradeSyncEventData : UserActionSyncEventData
    {
        public NotifyBuildingUpgrade NotifyBuildingUpgrade;
        
        /// <summary>
        /// Declares the parameter tree: the building id is chosen first and the instant-finish flag
        /// depends on it, matching indexes 0 and 1 in GetParameterInfo; a new tree is built on
        /// every read.
        /// </summary>
        protected override KeyDependency KeyDependency =>
            new KeyDependency()
            {
                Key = "BuildingUpgradeSyncEventData",
                ChildKeyDependencyList = new List<KeyDependency>()
                {
                    new KeyDependency()
                    {
                        Key = "BuildingId",
                        ChildKeyDependencyList = new List<KeyDependency>()
                        {
                            new KeyDependency()
                            {
                                Key = "IsInstantFinish",
                            }
                        }
                    }
                }
            };

        public override bool IsEventValid(PlayerData playerData)
        {
            if(!base.IsEventValid(playerData)) return false;
            
            var result = BuildingManager.CheckBuildingUpgradeConditions(playerData, NotifyBuildingUpgrade);
            if (CmdWrapper.Types.ResultCode.Success != result) return false;

            return true;
        }

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // When the building queue check fails, no building is tried and null is returned.
            if (!BuildingManager.CheckBuildingQueueCountVaild(playerData)) return null;
            foreach (var building in playerData.BuildData)
            {
                var notify = new NotifyBuildingUpgrade()
                {
                    BuildingId = building.BuildingId,
                    IsInstantFinish = false,
                };

                var buildingLevel =
                    GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(building.TypeId, building.Level + 1);
                // If the next level is missing from the config, the flag stays false; otherwise a
                // build time within the free window marks the upgrade as instant from the start.
                if (buildingLevel != null && buildingLevel.BuildTime <= ClientSyncConsts.Building.BaseFreeTime) notify.IsInstantFinish = true;

                // 先免费加速
                if (BuildingManager.CheckBuildingUpgradeConditions(playerData, notify)
                    == CmdWrapper.Types.ResultCode.Success)
                {
                    var userAction = new CmdWrapper()
                    {
                        CmdType = CmdWrapper.Types.CmdType.NotifyBuildingUpgrade,
                        CmdData = notify.ToByteString(),
                    };
                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(notify);
                    return userAction;
                }

                // A refused normal upgrade is retried as an instant finish for the same building
                // before the loop moves to the next one.
                notify.IsInstantFinish = true;

                if (BuildingManager.CheckBuildingUpgradeConditions(playerData, notify)
                    == CmdWrapper.Types.ResultCode.Success)
                {
                    var userAction = new CmdWrapper()
                    {
                        CmdType = CmdWrapper.Types.CmdType.NotifyBuildingUpgrade,
                        CmdData = notify.ToByteString(),
                    };
                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(notify);
                    return userAction;
                }
            }

            return null;
        }

        public override ParameterInfo GetParameterInfo(PlayerData playerData, List<KeyValuePair<string, double>> determinedParameters, int index, string key)
        {
            var parameterInfo = new ParameterInfo()
            {
                Key = key,
            };
            // Scratch event used only to run IsEventValid on candidate values; it copies the
            // player's UpdateTime so the probe runs at the same time as the player data.
            var data = new BuildingUpgradeSyncEventData()
            {
                NotifyBuildingUpgrade = new NotifyBuildingUpgrade()
                {
                    IsInstantFinish = false
                },
                UpdateTime = playerData.UpdateTime
            };

            switch (index)
            {
                // 建筑id
                case 0:
                    var buildingIds = playerData.BuildData.Select((buildData) => buildData.BuildingId);
                    foreach (var buildingId in buildingIds)
                    {
                        data.NotifyBuildingUpgrade.BuildingId = buildingId;
                        if (!data.IsEventValid(playerData))
                            continue;
                        // Enums stays null when no building passes validation.
                        if (parameterInfo.Enums == null) parameterInfo.Enums = new List<double>();
                        parameterInfo.Enums.Add(buildingId);
                    }

                    break;
                // 加速
                case 1:
                    // The building id chosen for index 0 arrives as a double and is cast back to a
                    // long.
                    data.NotifyBuildingUpgrade.BuildingId = (long) determinedParameters[0].Value;
                    // 0 (not instant) is always offered; 1 is added only when the instant upgrade
                    // of that building validates.
                    parameterInfo.Enums = new List<double>() {0};
                    data.NotifyBuildingUpgrade.IsInstantFinish = true;

                    if (data.IsEventValid(playerData))
                        parameterInfo.Enums.Add(1);
                    break;
                default:

                    return null;
            }

            return parameterInfo;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            var building = playerData.GetBuildingInfoById(NotifyBuildingUpgrade.BuildingId);
            // Costs are deducted before the upgrade starts, and both calls get the level one above
            // the current one and the same instant flag.
            BuildingManager.SubAllCost(playerData, building.TypeId, building.Level + 1, NotifyBuildingUpgrade.IsInstantFinish);
            BuildingManager.UpgradeBuilding(playerData, building.BuildingId, building.Level + 1, NotifyBuildingUpgrade.IsInstantFinish);
            FunUtil.SafePostEvent(EventHelper.BuildingBeginUpgradeAction, playerData.GetBuildingInfoById(building.BuildingId));
        }
    }
}
