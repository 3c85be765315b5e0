/*
 * Validates, starts, advances, cancels and speeds up soldier training against a player's data
 * record, and counts soldiers by arms type or host building. Each method reads the arms row again
 * from the GdsArmsData config table, and parses cost and unlock strings with
 * FunUtil.GetListFromString into pairs of numbers. CheckTrainCondition returns a result code and
 * TrainArmy does no checks of its own, so a caller validates before it trains. A queued request
 * becomes an ArmyQueue: if the building already has a training queue it waits as NormalWaiting and
 * pays nothing, otherwise it starts Training and pays at once. UpdateArmyQueueStatus moves a
 * non-training queue to Training or to a waiting status, and SetHostBuildingWorkStatus keeps the
 * building's IsWork flag in step with it.
 */
using Com.Albetro.Cod.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using UFramework;
using System.Xml.Serialization;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager {
    public static class ArmyManager {

        //获取某兵种训练价格 单价*数量
        public static int GetCostGold(PlayerDatas.PlayerData playerData,int armyId,int count) {
            // Passes TrainSoldier as the speed type to the shared conversion and keeps only its
            // total, cast to int; both split out values are thrown away.
            int tmpResCost = 0;
            int tmpGoldCost = 0;
            int totalCost = (int)ResourceManager.ConvetResAndTimeToGold(playerData, armyId, count, (int)SpeedType.TrainSoldier,out tmpResCost,out tmpGoldCost);
            return totalCost;
        }

        //获取某兵种训练价格 单价*数量
        public static int GetCostGold(PlayerDatas.PlayerData playerData, int armyId, int count,out int resGold) {
            // Same conversion as the overload above, except the conversion's last out value is
            // handed back to the caller as resGold while the other one is dropped.
            int tmpResCost = 0;
            resGold = 0;
            int totalCost = (int)ResourceManager.ConvetResAndTimeToGold(playerData, armyId, count, (int)SpeedType.TrainSoldier, out tmpResCost, out resGold);
            return totalCost;
        }

        public static List<int> GetCanTrainArmyListFromBuildingTypeId(int buildingTypeId) {
            // Scans every arms config row and keeps the ids whose HostBuilding equals the given
            // building type id; the list is empty when nothing matches, and its order follows the
            // dictionary's enumeration.
            List<int> result = new List<int>();
            Dictionary<int, ArmsData> gdsArmyDic = GdsManager.Instance.GetGds<GdsArmsData>().GetAllItem();
            foreach (ArmsData ad in gdsArmyDic.Values) {
                if (ad.HostBuilding == buildingTypeId) {
                    result.Add(ad.Id);
                }
            }
            return result;
        }

        //更新兵种队列状态
        public static void UpdateArmyQueueStatus(PlayerDatas.PlayerData playerData, ArmyQueue armyQueue) {
			// Only a queue that is not already Training is re-evaluated. Items, resources and
			// population are checked in that order and the first failure sets the status, so a
			// queue short of both items and population reports ResourceWaiting. On success the
			// queue starts at playerData.UpdateTime and pays items and pooled resources, with
			// isInstant false so no gold is charged.
			if(armyQueue.Status != ArmyQueue.Types.ArmyQueueStatus.Training) {
				if(!CheckItemCost(playerData, armyQueue.ArmyId, armyQueue.TotalCount)) {
					armyQueue.Status = ArmyQueue.Types.ArmyQueueStatus.ResourceWaiting;
				}else if(!CheckResourceCost(playerData,armyQueue.ArmyId,armyQueue.TotalCount)) {
					armyQueue.Status = ArmyQueue.Types.ArmyQueueStatus.ResourceWaiting;
				} else if(!CheckPopulation(playerData, armyQueue.ArmyId, armyQueue.TotalCount)) {
					armyQueue.Status = ArmyQueue.Types.ArmyQueueStatus.PopulationWaiting;
				} else {
					armyQueue.Status = ArmyQueue.Types.ArmyQueueStatus.Training;
					armyQueue.UpdateTime = playerData.UpdateTime;
					SubAllTrainCost(playerData,armyQueue.ArmyId, armyQueue.TotalCount, false);
				}
				playerData.UpdateArmyQueueInfo(armyQueue);
			}
			// Runs for a queue in any status, setting the building's IsWork to true when this
			// queue ends up Training and to false otherwise.
			SetHostBuildingWorkStatus(playerData, armyQueue.HostBuildingUid, armyQueue.Status == ArmyQueue.Types.ArmyQueueStatus.Training);
        }

        #region 取消训练
        //验证是否可以取消队列
        public static CmdWrapper.Types.ResultCode CheckCancelQueueCondition(PlayerDatas.PlayerData playerData,
            NotifyArmsQueueCancel notifyArmsQueueCancel) {
            // A queue the player data will not cancel is reported as ResultPlayerError; the
            // decision itself is made by IsArmyQueueCanCancel.
            if(!CheckCanCancel(playerData,notifyArmsQueueCancel.QueueId)) {
                return CmdWrapper.Types.ResultCode.ResultPlayerError;
            }
            return CmdWrapper.Types.ResultCode.Success;
        }

        private static bool CheckCanCancel(PlayerDatas.PlayerData playerData,long queueId) {
            return playerData.IsArmyQueueCanCancel(queueId);
        }
        #endregion

        #region  检查训练军队条件
        //训练军队
        public static CmdWrapper.Types.ResultCode CheckTrainCondition(PlayerDatas.PlayerData playerData,ReqTrainArms reqTrainArms) {
            //检查主城
			if(!CheckHostBuilding(playerData,reqTrainArms)) {
				// An arms type that belongs to a different building type fails here, before the
				// unlock and capacity checks run.
				return CmdWrapper.Types.ResultCode.HostbuildingError;
            }
            //检查军队是否解锁
            if(!CheckUnlock(playerData,reqTrainArms.ArmsInfo.ArmsId)) {
				return CmdWrapper.Types.ResultCode.ArmyLocked;
			}
            //检查军队队列是否超过最大训练数量
            if(!CheckArmyQueueCapcity(playerData,reqTrainArms.HostBuildingUid,reqTrainArms.ArmsInfo.Count)) {
				// The requested count is compared with the queue capacity that the building's type
				// and current level grant, so a larger building level can allow bigger batches.
				return CmdWrapper.Types.ResultCode.TrainqueueCapcityOverflow;
			}
            // Instant training does not check resources on their own, because CheckGold already
            // prices any resource shortfall in gold together with the training time.
            if(reqTrainArms.IsInstant) {
                if(!CheckPopulation(playerData, reqTrainArms.ArmsInfo.ArmsId, reqTrainArms.ArmsInfo.Count)) {
					return CmdWrapper.Types.ResultCode.PopulationNotEnough;
                }
                if(!CheckItemCost(playerData,reqTrainArms.ArmsInfo.ArmsId,reqTrainArms.ArmsInfo.Count)) {
					return CmdWrapper.Types.ResultCode.ItemNotEnough;
                }
                if(!CheckGold(playerData,reqTrainArms)) {
					return CmdWrapper.Types.ResultCode.GameCoinNotEnouth;
                }
            } else {
                // A queued request first needs a free queue slot on the building. If a queue there
                // is already training, the new queue is created as NormalWaiting and pays nothing
                // now (see TrainArmy), so population, items and resources are not checked here.
                if(!CheckTrainArmyQueue(playerData,reqTrainArms.HostBuildingUid)) {
					return CmdWrapper.Types.ResultCode.EnableQueueNotEnough;
                }
                if(playerData.GetCurTrainQueueCountFromBuildingUid(reqTrainArms.HostBuildingUid) > 0) {
					return CmdWrapper.Types.ResultCode.Success;
                }
                if(!CheckPopulation(playerData, reqTrainArms.ArmsInfo.ArmsId, reqTrainArms.ArmsInfo.Count)) {
					return CmdWrapper.Types.ResultCode.PopulationNotEnough;
                }
                if(!CheckItemCost(playerData,reqTrainArms.ArmsInfo.ArmsId,reqTrainArms.ArmsInfo.Count)) {
					return CmdWrapper.Types.ResultCode.ItemNotEnough;
                }
                if(!CheckResourceCost(playerData,reqTrainArms.ArmsInfo.ArmsId,reqTrainArms.ArmsInfo.Count)) {
					return CmdWrapper.Types.ResultCode.ResourceNotEnough;
                }
            }
			return CmdWrapper.Types.ResultCode.Success;
        }

        //检查主城是否匹配
        private static bool CheckHostBuilding(PlayerDatas.PlayerData playerData,ReqTrainArms reqTrainArms) {
            // Matches the arms row's HostBuilding against the type id of the building instance
            // that the request names by uid.
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(reqTrainArms.ArmsInfo.ArmsId);
            int buildingTypeId = playerData.GetBuildingInfoById(reqTrainArms.HostBuildingUid).TypeId;
            return armsData.HostBuilding == buildingTypeId;
        }

        //检查是否解锁
        public static bool CheckUnlock(PlayerDatas.PlayerData playerData,int armsId) {
            // UnlockValue parses into [building type, required level] pairs, and every pair must
            // be met by the highest level the player has among buildings of that type. Example: a
            // pair [t, 5] with the best building of type t at level 4 fails. An empty list means
            // the arms type is unlocked.
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armsId);
            List<List<int>> unlockList = FunUtil.GetListFromString(armsData.UnlockValue);
			int buildType,buildLevel,needLevel;
			foreach(List<int> tmpConditionList in unlockList) {
				buildType = tmpConditionList[0];
				needLevel = tmpConditionList[1];
				buildLevel = playerData.GetBuildingMaxLevelFromTypeId(buildType);
				if(buildLevel < needLevel) {
					return false;
				}
			}
			return true;
        }

		/// <summary>
		/// Unlike the overload above, this one reports the first unmet pair through buildType and
		/// level; both stay -1 when every pair is met.
		/// </summary>
		public static bool CheckUnlock(PlayerDatas.PlayerData playerData,int armsId,out int buildType,out int level) {
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armsId);
            List<List<int>> unlockList = FunUtil.GetListFromString(armsData.UnlockValue);
			buildType = -1;
			level = -1;
			int tmpBuildType,buildLevel,needLevel;
			foreach(List<int> tmpConditionList in unlockList) {
				tmpBuildType = tmpConditionList[0];
				needLevel = tmpConditionList[1];
				buildLevel = playerData.GetBuildingMaxLevelFromTypeId(tmpBuildType);
				if(buildLevel < needLevel) {
					buildType = tmpBuildType;
					level = needLevel;
					return false;
				}
			}
			return true;
        }

        //检查人口是否足够
        public static bool CheckPopulation(PlayerDatas.PlayerData playerData,int armyId,int count) {
            // The need is added to the population already in use before comparing with the cap.
            // Example: PopulationCost 2 and count 10 need 20; with a cap of 100 and 85 in use, 105
            // exceeds 100 and the check fails.
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armyId);
            int perPopulationCost = armsData.PopulationCost;//每个兵种的消耗
            int needPopulationCost = perPopulationCost * count;//总共消耗资源
            long totalPopulationMax = playerData.GetAllResourceByResourceType(ResourceType.PopulationMax);//拥有人口上限
            long totalPopulation = playerData.GetAllResourceByResourceType(ResourceType.Population);//拥有人口
            return totalPopulationMax >= needPopulationCost + totalPopulation;
        }

        //检查训练数量是否超过队列可容纳最大数量
        private static bool CheckArmyQueueCapcity(PlayerDatas.PlayerData playerData,long hostBuildingUid,int trainCount) {
            // Capacity comes from the building instance's own type and level, looked up by uid.
            BuildingInfo tmpInfo = playerData.GetBuildingInfoById(hostBuildingUid);
            return trainCount <= GetArmyQueueCapcityFromBuildingTypeId(playerData,tmpInfo.TypeId, tmpInfo.Level);
        }

        //验证道具是否足够
        private static bool CheckItemCost(PlayerDatas.PlayerData playerData,int armyId,int count) {
            // ItemCost parses into [item config id, amount per unit] pairs, each scaled by count.
            // Example: 3 per unit for 10 units needs 30. An empty cost list passes.
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armyId);
            List<List<int>> itemCostList = FunUtil.GetListFromString(armsData.ItemCost);
            int itemId,itemNum;
            foreach(List<int> tmpCost in itemCostList) {
                itemId = tmpCost[0];
                itemNum = tmpCost[1] * count;
                if(playerData.GetItemNumByCgfId(itemId) < itemNum) {
                    return false;
                }
            }
            return true;
        }
           
        //检查钻石是否足够
        private static bool CheckGold(PlayerDatas.PlayerData playerData,ReqTrainArms reqTrainArms) {
            // For each resource, only the part not already owned is priced in gold, then the whole
            // training time (arms Time times count) is converted too, and the sum must not exceed
            // the player's Gold. This matches how SubResourceAndGoldCost charges when isInstant is
            // true, so the check and the deduction price the same amount.
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(reqTrainArms.ArmsInfo.ArmsId);
            List<List<int>> resourceCostList = FunUtil.GetListFromString(armsData.ResourcesCost);
            int resType;
            int perResCost;
            long alreadHaveRes;
            int needCostRes;
            int convertGold = 0;
            foreach(List<int> cost in resourceCostList) {
                resType = cost[0];
                perResCost = cost[1];
                int totalResCost = perResCost * reqTrainArms.ArmsInfo.Count;
                alreadHaveRes = playerData.GetAllResourceByResourceType((ResourceType)resType);
                // Math.Max keeps a surplus of owned resource from producing a negative shortfall
                // that would lower the gold total.
                needCostRes = (int)Math.Max(0, totalResCost - alreadHaveRes);
                if(needCostRes > 0) {
                    convertGold += playerData.ResourceExchangeToGoldByType((ResourceType)resType, needCostRes);
                }
            }
			convertGold += playerData.TimeExchangeToGold(SpeedType.TrainSoldier,armsData.Time * reqTrainArms.ArmsInfo.Count);
            return convertGold <= playerData.Gold;
        }

        //检查正在训练的队列数量是否达到最大值
        public static bool CheckTrainArmyQueue(PlayerDatas.PlayerData playerData,long hostBuildingUid) {
            int count = playerData.GetCurTrainQueueCountFromBuildingUid(hostBuildingUid);
            // The limit is TrainQueueNum from the settings row with id 1, and the count must stay
            // strictly below it.
            int maxQueue = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).TrainQueueNum;
            return count < maxQueue;
        }
        //验证资源是否足够
        private static bool CheckResourceCost(PlayerDatas.PlayerData playerData,int armyId,int count) {
            // Unlike CheckGold there is no gold fallback: every resource must be fully owned for
            // the whole batch.
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armyId);
            List<List<int>> resourceCostList = FunUtil.GetListFromString(armsData.ResourcesCost);
            int resType;
            int perResCost;
            long alreadHaveRes;
            foreach(List<int> cost in resourceCostList) {
                resType = cost[0];
                perResCost = cost[1];
                int totalResCost = perResCost * count;
                alreadHaveRes = playerData.GetAllResourceByResourceType((ResourceType)resType);
                if(alreadHaveRes < totalResCost) {
                    return false;
                }
            }
            return true;
        }
        
        #endregion

        #region 获取士兵状态最大数据
        //从主城类型、等级获取兵种队列最大容量
        public static int GetArmyQueueCapcityFromBuildingTypeId(PlayerDatas.PlayerData playerData,int buildingTypeId,int level) {
            // The capacity is the ArmyQueueCapcity effect value of the given building type at the
            // given level.
            return BuildingManager.GetBuildingEffectValue(playerData,BuildingBuffType.ArmyQueueCapcity,buildingTypeId, level);
        }
        #endregion
        //训练军队
        public static void TrainArmy(PlayerDatas.PlayerData playerData,ReqTrainArms reqTrainArms) {
            // Instant training pays items, pooled resources, the gold for any shortfall and the
            // time cost, then adds the soldiers at once; no queue is created and the building's
            // status is left unchanged.
            if (reqTrainArms.IsInstant) {
                SubAllTrainCost(playerData, reqTrainArms.ArmsInfo.ArmsId, reqTrainArms.ArmsInfo.Count, true);
                playerData.AddArmy(reqTrainArms.ArmsInfo.ArmsId, reqTrainArms.ArmsInfo.Count);
            } else {
                // The new queue takes its id from the request's SimulateId.
                ArmyQueue tmpQueue = new ArmyQueue();
                tmpQueue.Id = reqTrainArms.SimulateId;
                tmpQueue.ArmyId = reqTrainArms.ArmsInfo.ArmsId;
                tmpQueue.TotalCount = reqTrainArms.ArmsInfo.Count;
                tmpQueue.LeftCount = tmpQueue.TotalCount;
                ArmsData armyData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(tmpQueue.ArmyId);
                tmpQueue.ArmsType = armyData.Type;
                tmpQueue.HostBuildingUid = reqTrainArms.HostBuildingUid;
                // A building that already has a training queue makes the new queue wait without
                // paying; otherwise it starts now at playerData.UpdateTime and pays items and
                // pooled resources without gold.
                if(playerData.GetCurTrainQueueCountFromBuildingUid(tmpQueue.HostBuildingUid) > 0) {
                    tmpQueue.Status = ArmyQueue.Types.ArmyQueueStatus.NormalWaiting;
                } else {
                    tmpQueue.Status = ArmyQueue.Types.ArmyQueueStatus.Training;
                    tmpQueue.UpdateTime = playerData.UpdateTime;
                    SubAllTrainCost(playerData, reqTrainArms.ArmsInfo.ArmsId, reqTrainArms.ArmsInfo.Count, false);
                }
                // Times are in milliseconds. Example: arms Time 30 gives SingleTime 30000, and 20
                // units give TotalTime 600000. MarkTime is set and PassTime starts at 0 even for a
                // waiting queue.
                tmpQueue.SingleTime = armyData.Time * 1000;
                tmpQueue.MarkTime = playerData.UpdateTime;
                tmpQueue.TotalTime = tmpQueue.SingleTime * tmpQueue.TotalCount;
                tmpQueue.PassTime = 0L;
                playerData.UpdateArmyQueueInfo(tmpQueue);
                // The building is marked working in both queued cases, because a waiting queue is
                // only created when another queue there is already training.
                SetHostBuildingWorkStatus(playerData, reqTrainArms.HostBuildingUid,true);
            }
        }

        public static void SetHostBuildingWorkStatus(PlayerDatas.PlayerData playerData,long hostBuildingUid,bool isWork) {
            // The flag is set on a copy built with BuildingInfo's copy constructor, and the copy
            // is stored through UpdateBuildingInfo.
            BuildingInfo info = playerData.GetBuildingInfoById(hostBuildingUid);
            BuildingInfo newInfo = new BuildingInfo(info);
            newInfo.IsWork = isWork;
            playerData.UpdateBuildingInfo(newInfo);
        }


        //扣除训练所需钱和道具
        private static void SubAllTrainCost(PlayerDatas.PlayerData playerData, int armyId, int count,bool isInstant) {
			// Items are deducted before resources and gold; neither step re-checks availability,
			// so the matching checks have to pass first.
			SubItemCost(playerData,armyId,count);
            SubResourceAndGoldCost(playerData,armyId,count,isInstant);
		}

        //扣除所需道具
        private static void SubItemCost(PlayerDatas.PlayerData playerData, int armyId, int count) {
			// Deducts each [item config id, amount per unit] pair scaled by count, without
			// checking the owned amount first.
			ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armyId);
			int itemId,itemNum;
			List<List<int>> itemCostList = FunUtil.GetListFromString(armsData.ItemCost);
			foreach(List<int> tmpCost in itemCostList) {
				itemId = tmpCost[0];
				itemNum = tmpCost[1] * count;
				playerData.CostItem(itemId,itemNum);
			}
		}

		//扣除池内资源，钻石和池外资源兑换缺口钻石
        //isInstant true消耗钻石 false练兵所消耗资源
        private static void SubResourceAndGoldCost(PlayerDatas.PlayerData playerData, int armyId, int count,bool isInstant) {
			// If the owned amount falls short, all of it is spent and only the shortfall is priced
			// in gold; otherwise exactly the needed amount is spent. Example: needing 500 while
			// owning 300 spends 300 and converts 200.
			ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armyId);
			int resType;
			int perResCost;
			long alreadHaveRes;
			int needCostRes;
			List<List<int>> resourceCostList = FunUtil.GetListFromString(armsData.ResourcesCost);
			int convertGold = 0;
			foreach(List<int> cost in resourceCostList) {
				resType = cost[0];
				perResCost = cost[1];
				int totalResCost = perResCost * count;
				alreadHaveRes = playerData.GetAllResourceByResourceType((ResourceType)resType);
				needCostRes = (int)Math.Max(0, totalResCost - alreadHaveRes);
				if(needCostRes > 0) {
					convertGold += playerData.ResourceExchangeToGoldByType((ResourceType)resType,needCostRes);
					playerData.CostResource((ResourceType)resType,(int)alreadHaveRes);
				} else {
					playerData.CostResource((ResourceType)resType,totalResCost);
				}
			}

            // Queued training returns here, so only instant training pays gold, and that gold
            // covers the resource shortfalls plus the training time.
            if (!isInstant)
                return;

            convertGold += playerData.TimeExchangeToGold(SpeedType.TrainSoldier, armsData.Time * count);
            // Gold is deducted as a resource of type Gold, in one call for the whole converted
            // amount.
            playerData.CostResource(ResourceType.Gold, convertGold);
        }

        #region 队列操作
        //取消训练队列
        public static void CancelTrainQueue(PlayerDatas.PlayerData playerData,NotifyArmsQueueCancel notifyArmsQueueCancel) {
            // A queue that cannot be found, or one that is Training, is left alone; only a queue
            // in another status is passed to CancelArmyTrainQueue.
            ArmyQueue queue = playerData.GetArmyQueueFromQueueId(notifyArmsQueueCancel.QueueId);
            if(queue != null && queue.Status != ArmyQueue.Types.ArmyQueueStatus.Training) {
                playerData.CancelArmyTrainQueue(notifyArmsQueueCancel.QueueId);
            }
        }

		//队列加速
		public static void SpeedQueue(PlayerDatas.PlayerData playerData,NotifySpeedQueue nqueue) {
            // A free or currency speed-up finishes the whole queue: every remaining unit is
            // granted, PassTime is set to TotalTime and the status becomes TrainIdle.
            ArmyQueue queue = playerData.GetArmyQueueFromQueueId(nqueue.QueueId);
            if(nqueue.IsFree == 1 || nqueue.IsUseCurrency == 1) {
                queue.PassTime = queue.TotalTime;
                playerData.AddArmy(queue.ArmyId, queue.LeftCount);
                queue.LeftCount = 0;
                queue.Status = ArmyQueue.Types.ArmyQueueStatus.TrainIdle;
            } else {
                // Otherwise the request names an owned item by uid. Its config Behavior string is
                // parsed with Enum.Parse, which throws on a name ItemBehavior lacks. Only a
                // SpeedItem with Param1 of 1 or 3 and Param2 of 1 changes the queue, but the queue
                // is saved in every case.
                ProtoItem item = playerData.GetProtoItemByUId(nqueue.ItemId);
                Item itemData = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.ItemId);
                if((ItemBehavior)Enum.Parse(typeof(ItemBehavior), itemData.Behavior) == ItemBehavior.SpeedItem) {
                    if(itemData.Param1 == 1 || itemData.Param1 == 3) {
                        if(itemData.Param2 == 1) {
                            // Param3 is scaled by 1000 as arms Time is, then multiplied by the
                            // number of items used. Example: Param3 300 and Num 2 add 600000 ms.
                            queue.PassTime += (itemData.Param3 * 1000 * nqueue.Num);
                            if(queue.PassTime >= queue.TotalTime) {
                                queue.Status = ArmyQueue.Types.ArmyQueueStatus.TrainIdle;
                            }
                            // Units are granted from all the time passed so far, rounded down, less
                            // those already granted, and capped at LeftCount; example, 600000 ms at
                            // 30000 ms per unit completes 20. A queue whose time is used up grants
                            // all of LeftCount.
                            int completeCount = queue.PassTime >= queue.TotalTime ? queue.LeftCount : (int)(queue.PassTime / queue.SingleTime - (queue.TotalCount - queue.LeftCount));
                            // The cap keeps LeftCount from dropping below zero.
                            if(completeCount > queue.LeftCount) {
                                completeCount = queue.LeftCount;
                            }
                            playerData.AddArmy(queue.ArmyId, completeCount);
                            queue.LeftCount -= completeCount;
                        }
                    }
                }
            }
			// The queue is stored in every branch, including an item that matched no speed-up
			// rule.
			playerData.UpdateArmyQueueInfo(queue);
        }

        #endregion

        public static int GetCountByArmyType(PlayerDatas.PlayerData playerData, int type)
        {
            // Adds the soldiers held in the army dictionary to those assigned to heroes, both
            // filtered by arms config Type.
            return ArmyManager.GetCountInProductionByArmyType(playerData, type) + ArmyManager.GetCountInHeroByArmyType(playerData, type);
        }

        public static int GetCountInProductionByArmyType(PlayerDatas.PlayerData playerData,int type) {
            int result = 0;
            foreach(var kp in playerData.ArmyDic) {
                // ArmyDic is keyed by arms id; ids with no config row are skipped instead of
                // failing.
                ArmsData data = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(kp.Key);
                if(data != null && data.Type == type) {
                    result += kp.Value.Count;
                }
            }
            return result;
        }

        public static int GetCountInHeroByArmyType(PlayerDatas.PlayerData playerData, int type)
        {
            int result = 0;
            foreach (var kp in playerData.HeroData)
            {
                // Each hero entry carries one ArmsId and its ArmsNum, counted when that arms row's
                // Type matches.
                ArmsData data = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(kp.ArmsId);
                if (data != null && data.Type == type)
                {
                    result += kp.ArmsNum;
                }
            }
            return result;
        }

        //根据主城建筑点返回该主城下所有兵种for驻守
        public static int GetArmyCountByHostBuilding(PlayerDatas.PlayerData playerData,int hostBuilding) {
            // Counts free soldiers whose arms row names this building type as HostBuilding; ids
            // with no config row are skipped.
            int result = 0;
            Dictionary<int, ArmyInfo> armyDic = playerData.ArmyDic;
            foreach(var kp in armyDic) {
                ArmyInfo tmpInfo = kp.Value;
                ArmsData armyData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(kp.Key);
                if(armyData != null && armyData.HostBuilding == hostBuilding) {
                    result += tmpInfo.Count;
                }
            }
            return result;
        }

        //根据主城建筑点返回该主城下所有兵种数量总数
        public static int GetTotalArmyCountByHostBuilding(PlayerDatas.PlayerData playerData,int hostBuilding) {
            // Adds the soldiers assigned to heroes for the same building type to the free ones.
            return GetArmyCountByHostBuilding(playerData, hostBuilding) + GetArmyCountInHoroByHostBuilding(playerData, hostBuilding);
        }

        public static int GetArmyCountInHoroByHostBuilding(PlayerDatas.PlayerData playerData,int hostBuilding) {
            int result = 0;
            // Uses the arms ids that this building type trains and asks the player data for the
            // hero-held count of each.
            List<int> armyList = GetCanTrainArmyListFromBuildingTypeId(hostBuilding);
            foreach(int tmp in armyList) {
                result += playerData.GetArmyCountInHeroById(tmp);
            }
            return result;
        }

        public static int GetTotalArmyCount(PlayerDatas.PlayerData playerData) {
            // Counts every soldier, free or held by heroes, with no filtering by type or building.
            int countHero = playerData.HeroData.Sum(d => d.ArmsNum);
            int counArmy = playerData.ArmyDic.Sum(d => d.Value.Count);
            return countHero + counArmy;
        }

        public static string GetArmySmallIconByType(int type) {
            string iconName;
            // Types 1 to 4 each map to their own sprite name, and any other value falls back to
            // the name used for type 1.
            switch (type)
            {
                case 1:
                    iconName = "innercircle_sprite_10101";
                    break;
                case 2:
                    iconName = "innercircle_sprite_10102";
                    break;
                case 3:
                    iconName = "innercircle_sprite_10103";
                    break;
                case 4:
                    iconName = "innercircle_sprite_10104";
                    break;
                default:
                    iconName = "innercircle_sprite_10101";
                    break;
            }            
            return iconName;
        }

    }
}
