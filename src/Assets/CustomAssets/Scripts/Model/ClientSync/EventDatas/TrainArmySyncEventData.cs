/*
 * Describes a troop-training action for client sync: it can be checked against a player's state,
 * applied to local data, or turned into a new train command built from that state. IsEventValid
 * and DirectUpdate both work on the stored ReqTrainArms request. GetUserAction does not read that
 * request. It walks the arms configuration, groups the usable types by host building, and returns
 * the first affordable command it finds, or null. The sort helper orders each group so that types
 * with higher unlock requirements are tried first.
 */
using System.Collections.Generic;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UFramework;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class TrainArmySyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// Request that validation and the local update act on; GetUserAction builds its own
        /// request instead.
        /// </summary>
        public ReqTrainArms ReqTrainArms;

        public TrainArmySyncEventData()
        {
        }

        /// <summary>
        /// Valid only when the base checks pass and ArmyManager returns Success for the stored
        /// request; any other result code rejects it.
        /// </summary>
        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
            {
                return false;
            }
            if (ArmyManager.CheckTrainCondition(playerData, ReqTrainArms) !=
                CmdWrapper.Types.ResultCode.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds at most one ReqTrainArms command from the player's current state. Types are
        /// grouped by host building type. Within a group, the first unlocked type in sorted order
        /// whose count works out to at least 1 wins. Null means that no building and type could
        /// train anything.
        /// </summary>
        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // Maps a host building type id to the configured arms types trained there; it is
            // filled only for buildings that passed the check below.
            MapField<int, List<ArmsData>> mapHasArmyType2ArmsListInHostBuilding = new MapField<int, List<ArmsData>>();
            // Caches, per host building type id, whether the player owns that building and its
            // queue check passes, so each building is looked up once however many types share it.
            MapField<int, bool> mapHasHostBuilding2Has = new MapField<int, bool>();
            ICollection<int> collectionArmyType =
                GdsManager.Instance.GetGds<GdsArmsData>().GetAllItem().Keys;
            foreach (int idArmyType in collectionArmyType)
            {
                ArmsData aData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(idArmyType);
                // Types with no unlock condition are left out entirely, since the sort below
                // compares those conditions.
                if (aData == null || string.IsNullOrEmpty(aData.UnlockValue))
                {
                    continue;
                }
                if (!mapHasHostBuilding2Has.ContainsKey(aData.HostBuilding))
                {
                    BuildingInfo hostBuilding = playerData.GetBuildingInfoByTypeId(aData.HostBuilding);
                    if (hostBuilding == null ||
                        !ArmyManager.CheckTrainArmyQueue(playerData, hostBuilding.BuildingId))
                    {
                        mapHasHostBuilding2Has.Add(aData.HostBuilding, false);
                    }
                    else
                    {
                        mapHasHostBuilding2Has.Add(aData.HostBuilding, true);
                    }
                }
                // Drops types whose host building is missing or failed the queue check.
                if (!mapHasHostBuilding2Has[aData.HostBuilding])
                {
                    continue;
                }
                if (!mapHasArmyType2ArmsListInHostBuilding.ContainsKey(aData.HostBuilding))
                {
                    mapHasArmyType2ArmsListInHostBuilding.Add(aData.HostBuilding, new List<ArmsData>());
                }
                mapHasArmyType2ArmsListInHostBuilding[aData.HostBuilding].Add(aData);
            }
            foreach (var classType in mapHasArmyType2ArmsListInHostBuilding)
            {
                List<ArmsData> listHasBoolOfThisClassType = classType.Value;
                // 按解锁等级从高到低排序.
                listHasBoolOfThisClassType.Sort(SortArmsDataByUnLockLevelDesc);
                foreach (ArmsData aData in listHasBoolOfThisClassType)
                {
                    // Locked types are skipped, so the highest unlocked type in the group is the
                    // one tried.
                    if (!ArmyManager.CheckUnlock(playerData, aData.Id))
                    {
                        continue;
                    }

                    BuildingInfo hostBuilding = playerData.GetBuildingInfoByTypeId(aData.HostBuilding);
                    // The starting count is the queue capacity for the host building's type and
                    // level; the later checks can only lower it.
                    int armyQueueCapacity = ArmyManager.GetArmyQueueCapcityFromBuildingTypeId(playerData, hostBuilding.TypeId, hostBuilding.Level);

                    ReqTrainArms cleanTrainArms;
                    // This path sends the full building capacity and skips every population, item
                    // and resource check below.
                    if (playerData.GetCurTrainQueueCountFromBuildingUid(hostBuilding.BuildingId) > 0)
                    {//有单位在训练时，先发训练命令再说.
                        cleanTrainArms = new ReqTrainArms
                        {
                            ArmsInfo = new ArmyInfo
                            {
                                ArmsId = aData.Id,
                                Count = armyQueueCapacity
                            },
                            IsInstant = false,
                            HostBuildingUid = hostBuilding.BuildingId,
                            SimulateId = 0
                        };
                        CmdWrapper cleanAction = new CmdWrapper
                        {
                            CmdType = CmdWrapper.Types.CmdType.ReqTrainArms,
                            CmdData = cleanTrainArms.ToByteString()
                        };
                        System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                        System.Console.WriteLine(cleanTrainArms);
                        return cleanAction;
                    }

                    //当前训练队列为空时，需要先查一下资源是否足够，防止发协议浪费.
                    //先检查本身训练队列剩余空间.
                    armyQueueCapacity = System.Math.Min(armyQueueCapacity, (int)(playerData.GetAllResourceByResourceType(ResourceType.PopulationMax) - playerData.GetAllResourceByResourceType(ResourceType.Population)) / aData.PopulationCost);
                    // An unlocked type that cannot be afforded is skipped, and the search moves on
                    // to the next type and then to other buildings.
                    if (armyQueueCapacity < 1)
                    {
                        continue;
                    }

                    //检查单个物资并更新至资源剩余数量可训练的道具数目.
                    List<List<int>> itemCostList = FunUtil.GetListFromString(aData.ItemCost);
                    foreach (List<int> itemCost in itemCostList)
                    {
                        int itemId = itemCost[0];
                        int numNeed = itemCost[1];
                        int numHasItem = playerData.GetItemNumByCgfId(itemId);
                        armyQueueCapacity = System.Math.Min(armyQueueCapacity, numHasItem / numNeed);
                    }
                    // By this point the count is the minimum of capacity, free population divided
                    // by per-unit population cost, and the item limits. For example, capacity 100
                    // with 500 max and 420 used population at cost 2 gives 40; holding 30 of an
                    // item that needs 3 each lowers it to 10.
                    if (armyQueueCapacity < 1)
                    {
                        continue;
                    }

                    //检查单个资源并更新至资源剩余数量可训练的产品数目.
                    List<List<int>> resCostList = FunUtil.GetListFromString(aData.ResourcesCost);
                    foreach (List<int> resCost in resCostList)
                    {
                        int resType = resCost[0];
                        int resNum = resCost[1];
                        long resHas = playerData.GetAllResourceByResourceType((ResourceType)resType);
                        // Each entry is read as [resource type, amount per unit]. For example,
                        // holding 1000 against 50 each allows 20, which leaves an earlier limit of
                        // 10 unchanged.
                        armyQueueCapacity = System.Math.Min(armyQueueCapacity, (int)resHas / resNum);
                    }
                    if (armyQueueCapacity < 1)
                    {
                        continue;
                    }

                    ReqTrainArms reqTrainArms = new ReqTrainArms
                    {
                        ArmsInfo = new ArmyInfo
                        {
                            ArmsId = aData.Id,
                            Count = armyQueueCapacity
                        },
                        IsInstant = false,
                        HostBuildingUid = hostBuilding.BuildingId,
                        SimulateId = 0
                    };
                    CmdWrapper action = new CmdWrapper
                    {
                        CmdType = CmdWrapper.Types.CmdType.ReqTrainArms,
                        CmdData = reqTrainArms.ToByteString()
                    };
                    System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    System.Console.WriteLine(reqTrainArms);
                    return action;
                }
            }
            // Reached when no building qualified or no group held an unlocked, affordable type.
            return null;
        }

        /// <summary>
        /// Comparison for List.Sort that puts the higher unlock requirement first. Each condition
        /// is read as [id, value]. The first pair of conditions with the same id and different
        /// values decides, and the larger value sorts earlier. For example, a needing 5 and b
        /// needing 3 under the same id returns -1, so a comes first. No shared id, or only equal
        /// values, returns 0.
        /// </summary>
        private int SortArmsDataByUnLockLevelDesc(ArmsData a, ArmsData b)
        {
            List<List<int>> listListAUnLock = FunUtil.GetListFromString(a.UnlockValue);
            List<List<int>> listListBUnLock = FunUtil.GetListFromString(b.UnlockValue);
            foreach (List<int> listA in listListAUnLock)
            {
                int idA = listA[0];
                int valueA = listA[1];
                foreach (List<int> listB in listListBUnLock)
                {
                    int idB = listB[0];
                    int valueB = listB[1];
                    if (idA != idB)
                    {
                        continue;
                    }
                    if (valueA < valueB)
                    {
                        return 1;
                    }
                    else if (valueA > valueB)
                    {
                        return -1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Applies the stored request, not one built by GetUserAction, to the local player data.
        /// </summary>
        protected override void DirectUpdate(PlayerData playerData)
        {
            ArmyManager.TrainArmy(playerData, ReqTrainArms);
        }
    }
}
