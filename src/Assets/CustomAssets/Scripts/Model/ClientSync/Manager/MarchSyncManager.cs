/*
 * Handles march data on the client. Marches live in player.MarchInfoData, keyed by MarchId. "My"
 * marches are those whose ActiveId equals the player id. The limit on marches comes from setting
 * row 1, and an error event is posted when the limit is reached. ChangeMarchQueue moves a timed
 * march queue forward one stage. ReturnMarch and RecallMarch turn a march round by swapping From
 * and To, then post an event so listeners can refresh the march.
 */
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UFramework;
using UnityEngine;
using Timestamp = Google.Protobuf.WellKnownTypes.Timestamp;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
	public class MarchSyncManager
	{

		/// <summary>
		/// Battle length in seconds, turned into milliseconds when added to a queue's FinishTime.
		/// </summary>
		public static int BattleTime = 5;

        public static int Count = 0;
		#region 检查当前队列有几个正在进行中，判断是否可以领取新出征单

		public MarchSyncManager()
		{
		}

		/// <summary>
		/// 出征
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="March">March.</param>
		public static void StartMarch(PlayerData player, MarchInfo March)
		{
			// Adds the march or replaces one with the same MarchId.
			player.MarchInfoData[March.MarchId] = March;
		}

		/// <summary>
		/// Gets the player's own marches.
		/// </summary>
		/// <returns>The march info data list.</returns>
		/// <param name="player">Player.</param>
		public static Dictionary<long, MarchInfo> GetMyMarchInfos(PlayerData player)
		{
			// Only marches whose ActiveId is the player's id are kept.
			Dictionary<long, MarchInfo> MyMarchs = new Dictionary<long, MarchInfo>();

            // 可以查找 行军 侦查
			foreach(MarchInfo mi in player.MarchInfoData.Values)
			{
                if (mi.ActiveId == player.Id)
                    MyMarchs.Add(mi.MarchId, mi);
            }
			return MyMarchs;
		}

        /// <summary>
        /// 获取军队队列
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public static int GetMyMarchCount(PlayerData player)
        {
          // Builds the filtered dictionary on each call just to count it.
          return   GetMyMarchInfos(player).Count;
        }

        public static int GetMaxQueueNumber()
		{
			// Reads setting row 1. Without it the limit is 0, and CheckCanMarch then always fails.
			UFramework.Setting setting = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1);
			int maxQueueNumber = setting == null ? 0 : setting.InitMarchQueueNum;
			return maxQueueNumber;
		}

		/// <summary>
		/// 出站条件和前提检查:出征队列未满足条件
		/// </summary>
		/// <returns><c>true</c>, if can march was checked, <c>false</c> otherwise.</returns>
		/// <param name="player">Player.</param>
		public static bool CheckCanMarch(PlayerData player)
		{
			bool flag = false;
            // The check is strict, so a player already at the limit cannot start another march.
            if (GetMyMarchCount(player) < GetMaxQueueNumber())
                flag = true;
			return flag;
		}

		/// <summary>
		/// Checks the march engouch.
		/// </summary>
		/// <returns>The march time count.</returns>
		/// <param name="player">Player.</param>
		public static CmdWrapper.Types.ResultCode CheckMarchEngouch(PlayerData player)
		{
			CmdWrapper.Types.ResultCode res;
			if(CheckCanMarch(player))
			{
				res = CmdWrapper.Types.ResultCode.Success;
			}
			else
			{
				res = CmdWrapper.Types.ResultCode.MarchQueueNumNotEnough;
				// The error is posted as the enum's name string.
				FunUtil.SafePostEvent(EventHelper.SyncErrorEvent, res.ToString());
			}
			return res;

		}

		#endregion
		#region 加速处理

		public static void SpeedQueue(PlayerData playerData, NotifySpeedQueue msg)
		{
		}
        #endregion
        /// <summary>
        /// 变更队列
        /// </summary>
        /// <param name="playerData">Player data.</param>
        /// <param name="queue">Queue.</param>
        public static void ChangeMarchQueue(PlayerData playerData, QueueInfo queue)
		{
			// Only applies to unfinished ArmsBuild-type queues that carry a march. It moves
			// GoOut to Battle, then Battle to GoBack.
			if(queue.FinishTime > playerData.UpdateTime && queue.Type == QueueType.ArmsBuild && queue.MarchQueue != null)
			{
				// Each call moves one stage on. GoOut to Battle adds BattleTime * 1000 ms; for
				// example, 5 gives 5000.
				if(queue.MarchQueue.State == MarchState.GoOut)
				{
					queue.MarchQueue.State = MarchState.Battle;
					queue.FinishTime = queue.FinishTime + BattleTime * 1000;
				}
				else if(queue.MarchQueue.State == MarchState.Battle)
				{
					// Turning back swaps From and To, and the return leg runs TotalTime from the
					// moment the battle ends.
					queue.MarchQueue.State = MarchState.GoBack;
					TileCoordinate old = queue.MarchQueue.To;
					queue.MarchQueue.To = queue.MarchQueue.From;
					queue.MarchQueue.From = old;

					queue.StartTime = queue.FinishTime;
					queue.FinishTime = queue.FinishTime + queue.TotalTime;
				}
			}
		}


		/// <summary>
		/// Cuts val percent off the remaining time. For example, 60000 ms left with val 25 cuts
		/// 15000, so FinishTime becomes now plus 45000 and TotalTime drops by 15000.
		/// </summary>
		private static void Speed(PlayerData playerData, int speedType, int num, int val, QueueInfo queue)
		{
			long now = playerData.UpdateTime;
			long left = queue.FinishTime - now;
			long speedLeft = (long)((left * val) / 100.0f);
			queue.FinishTime = now + left - speedLeft;
			queue.TotalTime = queue.TotalTime - speedLeft;
		}

		public static bool CheckReturnMarch(PlayerData playerData, long marchId)
		{
			MarchInfo info = playerData.MarchInfoData[marchId];
			// Only a march that is collecting or stationed can be sent back.
			if(info.MarchState == MarchState.Collect || info.MarchState == MarchState.Station)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reverses the march in place, records how long it has already travelled, and posts the
		/// update.
		/// </summary>
		public static void ReturnMarch(PlayerData playerData, long marchId, long passTime = 0)
		{
			MarchInfo info = playerData.MarchInfoData[marchId];
			info.MarchState = MarchState.GoBack;
			TileCoordinate tmp = info.From;
			info.From = info.To;
			info.To = tmp;
			info.PassTime = passTime;

			UpdatePlayerMarch(info);
		}

		public static void RecallMarch(PlayerData playerData, long marchId, long itemId, long passTime)
		{
			// The item is found by its instance Id. If no item or config row is found, nothing is
			// charged, but the march still returns.
			ProtoItem targetItem = playerData.ItemData.Where(oneItem => oneItem.Id == itemId)
									.FirstOrDefault();
			if(targetItem != null)
			{
				UFramework.Item itemInfo = GdsManager.Instance.GetGds<GdsItem>().GetItemById(targetItem.ItemId);
				if(itemInfo != null)
				{
					// 消费
					ItemSyncManager.CostItem(playerData, targetItem, 1);
				}
			}

			ReturnMarch(playerData, marchId, passTime);

		}

		private static void UpdatePlayerMarch(MarchInfo march)
		{
			// Sends the changed march through the event system rather than changing any stored
			// list here.
			FunUtil.SafePostEvent(EventHelper.OnUpdateSimulateMarchInfo, march);
		}


	}
}
