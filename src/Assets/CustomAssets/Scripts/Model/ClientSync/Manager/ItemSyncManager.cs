/*
 * Uses inventory items on the client. UseUserItem finds the player's item by instance id and
 * checks the count, posting a sync error event and stopping if a check fails. It then applies the
 * effect from the item's config Behavior and deducts the count by config item id. CostItem and
 * CheckNum are the smaller steps for deducting an item and testing whether enough is held.
 * Resource items add Param2 units of the Param1 resource for each item used.
 */
using Com.Albetro.Cod.Protocol;
using System;
using System.Linq;
using UFramework;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Model;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
	class ItemSyncManager
	{

		public ItemSyncManager()
		{
		}


		#region 物品使用和消耗,一个通用的物品使用处理方法

		/// <summary>
		/// 物品使用处理方法，会消耗物品，并且在消耗的后处理效果
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="useCount">Use count.</param>
		public static void UseUserItem(PlayerData player, long itemId, int useCount)
		{
			var userData = player.ItemData;
			ProtoItem protoItem = null;

			// Items are matched on the instance Id, not on the config ItemId used for the effect
			// and the cost.
			if(userData != null && userData.Count > 0)
			{
				for(var i = 0; i < userData.Count; i++)
				{
					if(userData[i].Id == itemId)
					{
						protoItem = userData[i];
						break;
					}
				}
			}
			// A missing item and a stack of zero both report ItemNotExist.
			if(protoItem == null || protoItem.Count == 0)
			{
				FunUtil.SafePostEvent(EventHelper.SyncErrorEvent, ErrorCode.ItemNotExist);
				return;
			}

			int intUseNum= useCount;
			// The count is checked before the sign, so a use count of 0 passes both checks and
			// goes on to apply and charge 0.
			if(intUseNum > protoItem.Count)
			{
				FunUtil.SafePostEvent(EventHelper.SyncErrorEvent, ErrorCode.ItemNotEnough);
				return;
			}
			if(intUseNum < 0)
			{
				FunUtil.SafePostEvent(EventHelper.SyncErrorEvent, ErrorCode.NumberInvalid);
				return;
			}

			// 获取当前物品的详细信息，用来加上额度的效果
			UFramework.Item currentItemInfo = GdsManager.Instance.GetGds<GdsItem>().GetItemById(protoItem.ItemId);
			// If the config row is missing, nothing is applied and nothing is consumed.
			if(currentItemInfo != null)
			{
				// 消耗后效果
				if(currentItemInfo.Behavior == ItemBehavior.ResourceItem.ToString())
				{
					UseResourceItem(player, currentItemInfo, intUseNum);
				}
				else if(currentItemInfo.Behavior == ItemBehavior.SpeedItem.ToString())
				{
					UseSpeedItem(player, currentItemInfo, intUseNum);
				}
				// 消费
                player.CostItem(protoItem.ItemId, intUseNum);
            }
		}

		/// <summary>
		/// 使用资源类型的道具
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="item">Item.</param>
		/// <param name="useNum">Use number.</param>
		public static void UseResourceItem(PlayerData player, UFramework.Item item, int useNum)
		{
			// Param1 is cast to ResourceType, and Param2 is the amount per item. For example,
			// Param2 1000 with useNum 3 adds 3000.
			ResourceType resType = (ResourceType)item.Param1;
			int resNum = item.Param2 * useNum;
			// 增加资源
			player.AddResource(resType, resNum);

		}

		/// <summary>
		/// 使用加速型道具
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="item">Item.</param>
		/// <param name="useNum">Use number.</param>
		public static void UseSpeedItem(PlayerData player, UFramework.Item item, int useNum)
		{
		}

		/// <summary>
		/// 消耗道具
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="useItem">Use item.</param>
		/// <param name="useNum">Use number.</param>
		public static void CostItem(PlayerData player, ProtoItem useItem, int useNum)
		{
			// A short stack posts ItemNotEnough and consumes nothing.
			if(useItem.Count < useNum)
			{
				FunUtil.SafePostEvent(EventHelper.SyncErrorEvent, ErrorCode.ItemNotEnough);
				return;
			}

			// 消耗掉
			player.CostItem(useItem.ItemId, useNum);

		}


		/// <summary>
		/// 检查道具数量是否足够
		/// </summary>
		/// <param name="playerData">Player data.</param>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="useNum">Use number.</param>
		public static bool CheckNum(PlayerData playerData, long itemId, int useNum)
		{
			// Returns false when the item is not found, and unlike UseUserItem it posts no error
			// event.
			var userData = playerData.ItemData;
			bool isEnough = false;

			if(userData != null && userData.Count > 0)
			{
				for(var i = 0; i < userData.Count; i++)
				{
					if(userData[i].Id == itemId)
					{
						isEnough = userData[i].Count >= useNum;
						break;
					}
				}
			}

			return isEnough;
		}
		#endregion
	}
}
