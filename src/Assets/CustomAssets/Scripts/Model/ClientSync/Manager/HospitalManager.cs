/*
 * Simulates the hospital on the client by changing PlayerData directly. TreatSoldier first charges
 * resources and gold. It then either heals at once or builds one ArmyQueue per cure request, sorts
 * them by total time, sets the first one's status, stores them and marks the hospital building as
 * working. SpeedQueue later finds a queue by its id and either finishes it outright or advances it
 * with a speed item, moving healed soldiers back into the army. The two Check methods return
 * Success without looking at their input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UFramework;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
	public class HospitalManager
	{
		public HospitalManager()
		{
		}

		private static BuildingInfo _buildingInfo;

		#region



		/// <summary>
		/// 执行治疗
		/// </summary>
		/// <param name="playerData">Player data.</param>
		/// <param name="reqTreatSoldier">Req treat soldier.</param>
		/// <param name="gold">Gold.</param>
		/// <param name="mapResWillUse">Map res will use.</param>
		public static void TreatSoldier(PlayerData playerData, ReqCureSoldierApply reqTreatSoldier, long gold, Dictionary<ResourceType,long> mapResWillUse)
		{
			

            //消耗资源
			foreach(KeyValuePair<ResourceType, long> kv in mapResWillUse)
			{
				// Each amount is narrowed to int before it is charged.
				playerData.CostResource(kv.Key, (int)kv.Value);
			}
            //消耗金币
			playerData.CostResource(ResourceType.Gold, (int)gold);
            //如果直接治疗则直接治疗
			if(reqTreatSoldier.IsInstant)
			{
				// Instant treatment skips the queue, so no building status is changed.
				playerData.TreatFinish(reqTreatSoldier.ApplyInfo);
			}
			else
			{


                
                // With no hospital building, queues get host id 0 and the building work status is
                // left alone.
                BuildingInfo hospitalBuild = playerData.GetHospitalBuild();

				List<ArmyQueue> listArmyTreatQueue = new List<ArmyQueue>();
                int orderIndex = 0;
				foreach(ReqCureSoldierApply.Types.CureApply cureRequest in reqTreatSoldier.ApplyInfo)
				{
					ArmyInfo armyInfo = cureRequest.ArmyInfos;
                    
					ArmyQueue queue = new ArmyQueue();
					// The client's SimulateId becomes the queue id, and SpeedQueue later looks the
					// queue up by that id.
					queue.Id = cureRequest.SimulateId;
					queue.ArmyId = armyInfo.ArmsId;
					queue.TotalCount = armyInfo.Count;
					queue.LeftCount = queue.TotalCount;
                    ArmsData armConfigInfo = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(queue.ArmyId);
					queue.ArmsType = armConfigInfo.Type;
					// 治疗中心模块id
					queue.HostBuildingUid = hospitalBuild == null ? 0 : hospitalBuild.BuildingId;
					// HealTime is multiplied by 1000, making times milliseconds. For example,
					// HealTime 30 and 10 soldiers give SingleTime 30000 and TotalTime 300000.
					queue.SingleTime = armConfigInfo.HealTime * 1000;
					// 标记时间，服务器的时间
					queue.MarkTime = playerData.UpdateTime;
					queue.TotalTime = queue.SingleTime * queue.TotalCount;
					queue.PassTime = 0;
					listArmyTreatQueue.Add(queue);
                    orderIndex++;
				}
				// 根据消耗时间排序
				listArmyTreatQueue.Sort(
                    delegate (ArmyQueue a, ArmyQueue b)
						{
							return a.TotalTime.CompareTo(b.TotalTime);
						}
				);

				//状态修改排序 主要是是否等待
				if(listArmyTreatQueue.Count > 0)
				{
					ArmyQueue firstQueue = listArmyTreatQueue[0];
					List<ArmyQueue> listNextQueue = playerData.GetNextTreatSoldierQueue();
					// If the player already has treatment queues lined up, the new first queue
					// waits. Otherwise it starts healing now, timed from UpdateTime.
					if(listNextQueue.Count > 0)
					{
						firstQueue.Status = ArmyQueue.Types.ArmyQueueStatus.NormalWaiting;
					}
					else
					{
						firstQueue.Status = ArmyQueue.Types.ArmyQueueStatus.Training;
						firstQueue.UpdateTime = playerData.UpdateTime;
					}
					// The queues are added before the first one is updated, so the update finds a
					// queue that is already stored.
					playerData.AddHospitalArmyQueue(listArmyTreatQueue);
					playerData.UpdateTreatSoldierQueueInfo(firstQueue);

					// 更新治疗中心模块的状态,进入治疗状态
					if(hospitalBuild != null)
					{
						SetHostBuildingWorkStatus(playerData, hospitalBuild.BuildingId, true);
					}
				}
			}
		}



		/// <summary>
		/// Changes a copy of the stored building and hands it to UpdateBuildingInfo instead of
		/// editing the stored instance.
		/// </summary>
		public static void SetHostBuildingWorkStatus(PlayerData playerData, long hostBuildingUid, bool isWork)
		{
			BuildingInfo buildingInfo = playerData.GetBuildingInfoById(hostBuildingUid);
			BuildingInfo building = new BuildingInfo(buildingInfo);
			building.IsWork = isWork;
			playerData.UpdateBuildingInfo(building);

		}
		/// <summary>
		/// 检查治疗条件，包括人口资源检查等
		/// </summary>
		/// <returns>The treat condition.</returns>
		/// <param name="playerData">Player data.</param>
		/// <param name="reqTreatSoldier">Req treat soldier.</param>
		/// <param name="gold">Gold.</param>
		public static CmdWrapper.Types.ResultCode CheckTreatCondition(PlayerData playerData, ReqCureSoldierApply reqTreatSoldier, long gold)
		{
			// Returns Success for any input.
			return CmdWrapper.Types.ResultCode.Success;
		}

		/// <summary>
		/// 解雇受伤士兵
		/// </summary>
		/// <param name="playerData">Player data.</param>
		/// <param name="reqDimissedSoldier">Req dimissed soldier.</param>
		public static void DimissedSoldier(PlayerData playerData, ReqWoundedSoldierDimissed reqDimissedSoldier)
		{
			// Removes wounded soldiers by army type and count through PlayerData.
			playerData.DoDimissedSoldier(reqDimissedSoldier.ArmyInfo.ArmsId, reqDimissedSoldier.ArmyInfo.Count);
		}

		/// <summary>
		/// 检查解雇受伤士兵条件
		/// </summary>
		/// <returns>The dimissed soldier.</returns>
		/// <param name="playerData">Player data.</param>
		/// <param name="reqDimissedSoldier">Req dimissed soldier.</param>
		public static CmdWrapper.Types.ResultCode CheckDimissedSoldier(PlayerData playerData, ReqWoundedSoldierDimissed reqDimissedSoldier)
		{
			// Returns Success for any input.
			return CmdWrapper.Types.ResultCode.Success;
		}

		/// <summary>
		/// 加速治疗队列
		/// </summary>
		/// <param name="playerData">Player data.</param>
		/// <param name="nqueue">Speed queue notification.</param>
		public static void SpeedQueue(PlayerData playerData, NotifySpeedQueue nqueue)
		{
			ArmyQueue armyQueue = playerData.GetTreatQueueFromQueueId(nqueue.QueueId);
			// A free or paid speed-up finishes the queue and returns every remaining soldier to
			// the army.
			if(nqueue.IsFree == 1 || nqueue.IsUseCurrency == 1)
			{
				armyQueue.PassTime = armyQueue.TotalTime;
				playerData.AddArmy(armyQueue.ArmyId, armyQueue.LeftCount);
				armyQueue.LeftCount = 0;
			}
			else
			{
				ProtoItem protoItemInfo = playerData.GetProtoItemByUId((long)nqueue.ItemId);
				UFramework.Item itemInfo = GdsManager.Instance.GetGds<GdsItem>().GetItemById(protoItemInfo.ItemId);
				// The item's Behavior string is parsed to the enum. Enum.Parse throws if the
				// string is not one of its names.
				if((ItemBehavior)System.Enum.Parse(typeof(ItemBehavior), itemInfo.Behavior) == ItemBehavior.SpeedItem)
				{
					// Only items with Param1 of 1 or 4 and Param2 of 1 move the queue forward. Any
					// other item leaves it as it was, apart from the update at the end.
					if(itemInfo.Param1 == 1 || itemInfo.Param1 == 4)
					{
						if(itemInfo.Param2 == 1)
						{
							// Param3 is taken as seconds per item, times the number used.
							armyQueue.PassTime += itemInfo.Param3 * 1000 * nqueue.Num;
							if(armyQueue.PassTime >= armyQueue.TotalTime)
							{
								armyQueue.Status = ArmyQueue.Types.ArmyQueueStatus.TrainIdle;
							}
							// 增加兵员数
							int doneCount = armyQueue.PassTime >= armyQueue.TotalTime ? armyQueue.LeftCount : (int)(armyQueue.PassTime / armyQueue.SingleTime - (armyQueue.TotalCount - armyQueue.LeftCount));
							if(doneCount > armyQueue.LeftCount)
							{
								doneCount = armyQueue.LeftCount;
							}

							playerData.AddArmy(armyQueue.ArmyId, doneCount);
							armyQueue.LeftCount = armyQueue.LeftCount - doneCount;

						}
					}
				}
			}
			// Runs on every path, so the stored queue is refreshed even when no item applied.
			playerData.UpdateTreatSoldierQueueInfo(armyQueue);
		}


		#endregion
	}
}
