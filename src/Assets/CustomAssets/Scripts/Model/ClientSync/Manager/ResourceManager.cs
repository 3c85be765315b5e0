/*
 * Works out the gold price of an army action when the player is short of resources and wants to
 * skip the wait. The unit's config supplies a cost list and a unit time for the chosen option.
 * Only the part of each resource the player lacks is turned into gold, and the total time is
 * priced through PlayerData. The time and the resource gold are also returned through out
 * parameters.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
	public class ResourceManager
	{
		public ResourceManager()
		{
		}



		/// <summary>
		/// 资源不足时，可以转化为金币
		/// </summary>
		/// <returns>The res and time to gold.</returns>
		/// <param name="playerData">Player data.</param>
		/// <param name="armyId">Army identifier.</param>
		/// <param name="count">次数 资源不足自动计算节省多少时间，优先用榨菜 减少的</param>
		/// <param name="optionType">招募队列和伤员治疗队列</param>
		/// <param name="timeConsume">Time consume.</param>
		public static long ConvetResAndTimeToGold(PlayerData playerData, int armyId, int count, int optionType, out int timeConsume, out int resGold)
		{
			// 从配置表中读取兵种消耗资源
			ArmsData armConfigInfo = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armyId);
			List<List<int>> listCost = null;
			int costTime = 0;
			SpeedType speedType = SpeedType.Normal;

			// Option 1 uses the training cost and time, and option 2 uses the healing cost and
			// time. Option 3 uses the training cost with no time, so it keeps SpeedType.Normal and
			// 0. Any other value prices nothing but time 0.
			if(optionType == 1)
			{
				listCost = FunUtil.GetListFromString(armConfigInfo.ResourcesCost);
				costTime = armConfigInfo.Time;
				speedType = SpeedType.TrainSoldier;
			}

			else if(optionType == 2)
			{
				listCost = FunUtil.GetListFromString(armConfigInfo.HealResourcesCost);
				costTime = armConfigInfo.HealTime;
				speedType = SpeedType.WoundedSoldier;
			}
			else if(optionType == 3)
			{
				// 建筑
				listCost = FunUtil.GetListFromString(armConfigInfo.ResourcesCost);
			}


			int gold = 0;
			if(listCost != null)
			{
				foreach(List<int> c in listCost)
				{
					// Each cost entry is a resource type id followed by the amount per unit.
					int id = c[0];
					int num = c[1] * count;
					long playerHave = playerData.GetAllResourceByResourceType((ResourceType)id);
					// 计算缺少的数量
					long less = num - playerHave;
					if(less > 0)
					{
						gold += playerData.ResourceExchangeToGoldByType((ResourceType)id, (int)less);
					}

				}
			}

			timeConsume = costTime * count;
			// resGold covers resources only, while the returned total adds the gold for the time
			// as well.
			resGold = gold;

			gold += playerData.TimeExchangeToGold(speedType, timeConsume);

			return gold;
		}


	}
}
