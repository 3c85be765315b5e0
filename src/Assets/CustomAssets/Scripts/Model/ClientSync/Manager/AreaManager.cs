/*
 * Validates and applies the unlocking of map areas for a player, either instantly for gold or as a
 * timed unlock that can later be sped up with items or gold. The Check methods read the player's
 * state and the static config tables and report a result code or a bool without changing anything.
 * SubAllCost, UnlockArea and SpeedUpUnlockingArea then change the PlayerData. Every cost and
 * requirement is looked up in the AreaCount table by the ordinal of the next unlock (current
 * unlocked count plus one), not by the area id. So checks and deductions see the same row only
 * while that count stays unchanged between the calls.
 */
using UFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
    public static class AreaManager
    {
        #region ------解锁区域------

        /// <summary>
        /// Runs the checks from cheapest to most specific and returns BuildingLimitError at the
        /// first one that fails, so the caller cannot tell which one failed. The checks are: area
        /// state, prerequisite areas, the building level for the next ordinal, then items. The last
        /// check depends on the mode. An instant unlock needs enough gold to cover both the
        /// resource shortfall and the remaining time. A timed unlock needs every resource in full
        /// and accepts no gold top-up.
        /// </summary>
        public static CmdWrapper.Types.ResultCode CheckUnlockAreaConditions(PlayerData player, NotifyUnlockArea notifyUnlockArea)
        {
            //如果已解锁或正在解锁
            if (IsAreaUnlocked(player, notifyUnlockArea.AreaId) || IsAreaUnlocking(player, notifyUnlockArea.AreaId))
            {
                return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            if (!IsUnlockAreaVaild(player, notifyUnlockArea.AreaId))
            {
                return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            if (!CheckUnlockAreaMaxCount(player))
            {
                return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            if (!CheckUnlockItemEnough(player))
            {
                return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            if (notifyUnlockArea.IsInstantUnlock)
            {
                if (!CheckGoldEnough(player))
                {
                    return CmdWrapper.Types.ResultCode.BuildingLimitError;
                }
                else
                {
                    return CmdWrapper.Types.ResultCode.Success;
                }
            }
            else
            {
                if (!CheckResourceEnough(player))
                {
                    return CmdWrapper.Types.ResultCode.BuildingLimitError;
                }
                else
                {
                    return CmdWrapper.Types.ResultCode.Success;
                }
            }
        }

        /// <summary>
        /// An area that is already unlocked, or one with no unlock in progress, fails before the
        /// cost check. The cost check indexes UnlockingAreaDic directly, and that indexer throws
        /// when the id is absent, so the order of these checks matters.
        /// </summary>
        public static CmdWrapper.Types.ResultCode CheckUnlockingAreaSpeedUp(PlayerData player, NotifyUnlockAreaSpeedup notifyUnlockAreaSpeedup)
        {
            //如果区域已解锁
            if (IsAreaUnlocked(player, notifyUnlockAreaSpeedup.UnlockAreaId))
            {
                return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            if (!IsAreaUnlocking(player, notifyUnlockAreaSpeedup.UnlockAreaId))
            {
                return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            if (!CheckSpeedupItemAndGoldEnoungh(player, notifyUnlockAreaSpeedup.UnlockAreaId, notifyUnlockAreaSpeedup.CostType, notifyUnlockAreaSpeedup.ItemId, notifyUnlockAreaSpeedup.Num))
            {
                return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }
            return CmdWrapper.Types.ResultCode.Success;
        }

        /// <summary>
        /// Only checks whether the player can pay and changes nothing. SpeedUpUnlockingArea does
        /// the actual spending.
        /// </summary>
        private static bool CheckSpeedupItemAndGoldEnoungh(PlayerData player, int unlockAreaId, NotifyUnlockAreaSpeedup.Types.CostType costType, long itemUid, int num)
        {
            UnlockingAreaInfo unlockingAreaInfo = player.UnlockingAreaDic[unlockAreaId];
            switch (costType)
            {
                case NotifyUnlockAreaSpeedup.Types.CostType.TypeItem:
                    {
                        // Zero or negative amounts are refused here, before the item is looked up.
                        if (num <= 0)
                        {
                            return false;
                        }

                        ProtoItem speedUpItem = player.GetProtoItemByUId(itemUid);
                        if (speedUpItem.Count < num)
                        {
                            return false;
                        }

                        UFramework.Item itemCfg = GdsManager.Instance.GetGds<GdsItem>().GetItemById(speedUpItem.ItemId);
                        var behaviorCfg = itemCfg.Behavior;
                        // The item must be configured as a speed item whose Param1, read as a
                        // SpeedType, is Building or Normal. Other speed types, for example for
                        // research, are rejected.
                        if (behaviorCfg != ItemBehavior.SpeedItem.ToString())
                            return false;

                        SpeedType speedType = (SpeedType)itemCfg.Param1;
                        if (speedType != SpeedType.Building && speedType != SpeedType.Normal)
                            return false;
                    }
                    break;
                case NotifyUnlockAreaSpeedup.Types.CostType.TypeGold:
                    {
                        // The remaining time is in milliseconds and is divided by 1000 before
                        // pricing, so any fraction of a second is truncated. For example, 90,500
                        // ms is priced as 90 seconds.
                        var remainTime = unlockingAreaInfo.EndTime - player.UpdateTime;
                        var needGold = player.TimeExchangeToGold(SpeedType.Building, (int)(remainTime / 1000));
                        if (player.Gold < needGold)
                        {
                            return false;
                        }
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        public static bool IsAreaUnlocked(PlayerData player, int areaId)
        {
            return player.HasUnlockArea(areaId);
        }

        public static bool IsAreaUnlocking(PlayerData player, int areaId)
        {
            return player.HasUnlockingArea(areaId);
        }

        /// <summary>
        /// Returns false when the area has no unlock config row. An empty ReqAreaId list means the
        /// area has no prerequisite. Otherwise any one unlocked area from the list is enough. For
        /// example, with ReqAreaId = [3, 4], having only area 4 unlocked passes.
        /// </summary>
        public static bool IsUnlockAreaVaild(PlayerData player, int areaId)
        {
            AreaUnlcok areaUnlock = GdsManager.Instance.GetGds<GdsAreaUnlcok>().GetItemById(areaId);
            if (areaUnlock == null)
            {
                return false;
            }

            var areaUnlockRe = areaUnlock.ReqAreaId;
            if (areaUnlockRe.Count == 0)
            {
                return true;
            }
            else
            {
                foreach (var item in areaUnlockRe)
                {
                    if (player.HasUnlockArea(item))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns false when no AreaCount row exists for the next ordinal, which caps how many
        /// areas can ever be unlocked. UnlockValue holds "buildingType;level". For example, "1;5"
        /// requires the player's highest building of type 1 to be at least level 5.
        /// </summary>
        public static bool CheckUnlockAreaMaxCount(PlayerData player)
        {
            var unlockCount = player.GetCurUnlockAreaCount() + 1;
            AreaCount areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
            if (areaUnlock == null) return false;
            string[] buldingLevelRequireStr = areaUnlock.UnlockValue.Split(';');
            int unlockBuildingType = int.Parse(buldingLevelRequireStr[0]);
            int unlockBuildingNeedLevel = int.Parse(buldingLevelRequireStr[1]);

            int curTypeBuildLevel = player.GetBuildingMaxLevelFromTypeId(unlockBuildingType);
            if (curTypeBuildLevel < unlockBuildingNeedLevel)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// CostItems is a "|"-separated list of "configId;count" pairs. An empty string means no
        /// items are needed. Each pair is compared on its own against the player's total of that
        /// config id.
        /// </summary>
        public static bool CheckUnlockItemEnough(PlayerData player)
        {
            var unlockCount = player.GetCurUnlockAreaCount() + 1;
            AreaCount areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
            if (areaUnlock == null) return false;
            if (string.IsNullOrEmpty(areaUnlock.CostItems))
            {
                return true;
            }
            else
            {
                string[] itemCostArr = areaUnlock.CostItems.Split('|');
                for (int i = 0; i < itemCostArr.Length; i++)
                {
                    string[] itemCost = itemCostArr[i].Split(';');
                    int itemId = int.Parse(itemCost[0]);
                    int itemNum = int.Parse(itemCost[1]);
                    int itemCntInPack = player.GetItemNumByCgfId(itemId);
                    if (itemNum > itemCntInPack)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// The total is the gold that replaces missing resources plus the gold that buys the full
        /// configured unlock time.
        /// </summary>
        public static bool CheckGoldEnough(PlayerData player)
        {
            var price = GetResourceNeedGold(player) + GetTimeNeedGold(player);
            return player.Gold >= price;
        }

        /// <summary>
        /// Uses the same "type;amount" list format as CostItems, with the type being the integer
        /// value of ResourceType. Any single shortfall fails the check.
        /// </summary>
        private static bool CheckResourceEnough(PlayerData player)
        {
            var unlockCount = player.GetCurUnlockAreaCount() + 1;
            AreaCount areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
            if (areaUnlock == null) return false;

            if (string.IsNullOrEmpty(areaUnlock.CostResources))
            {
                return true;
            }
            else
            {
                string[] resCostArr = areaUnlock.CostResources.Split('|');
                for (int i = 0; i < resCostArr.Length; i++)
                {
                    string[] itemCost = resCostArr[i].Split(';');
                    ResourceType resType = (ResourceType)int.Parse(itemCost[0]);
                    int resNum = int.Parse(itemCost[1]);

                    if (resNum > player.GetAllResourceByResourceType(resType))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns Int32.MaxValue when there is no row for the next ordinal, and 0 when no
        /// resources are configured. For example, a cost "1;500" with 300 owned converts the
        /// missing 200 of type 1 into gold through ResourceExchangeToGoldByType.
        /// </summary>
        public static int GetResourceNeedGold(PlayerData player)
        {
            int gold = 0;
            var unlockCount = player.GetCurUnlockAreaCount() + 1;
            AreaCount areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
            if (areaUnlock == null) return Int32.MaxValue;

            if (string.IsNullOrEmpty(areaUnlock.CostResources))
            {
                return gold;
            }
            else
            {
                string[] resCostArr = areaUnlock.CostResources.Split('|');
                for (int i = 0; i < resCostArr.Length; i++)
                {
                    string[] itemCost = resCostArr[i].Split(';');
                    ResourceType resType = (ResourceType)int.Parse(itemCost[0]);
                    int resNum = int.Parse(itemCost[1]);

                    // A surplus counts as no shortfall.
                    int tempNum = (int)Math.Max(0, resNum - player.GetAllResourceByResourceType(resType));
                    gold += player.ResourceExchangeToGoldByType(resType, tempNum);
                }
                return gold;
            }
        }

        /// <summary>
        /// Time is passed to TimeExchangeToGold unchanged. It is the same unit that UnlockArea
        /// multiplies by 1000 to get TotalTime. Returns Int32.MaxValue when no row exists.
        /// </summary>
        public static int GetTimeNeedGold(PlayerData player)
        {
            var unlockCount = player.GetCurUnlockAreaCount() + 1;
            AreaCount areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
            if (areaUnlock == null) return Int32.MaxValue;
            var needTime = areaUnlock.Time;
            return player.TimeExchangeToGold(SpeedType.Building, needTime);
        }

        /// <summary>
        /// Items are deducted before resources and gold. Both steps re-read the AreaCount row for
        /// the current ordinal, so this should run before UnlockArea records the area.
        /// </summary>
        public static void SubAllCost(PlayerData player, bool isInstant)
        {
            SubItemCost(player);
            SubResourceAndGoldCost(player, isInstant);
        }

        private static void SubItemCost(PlayerData player)
        {
            //先扣除道具
            var unlockCount = player.GetCurUnlockAreaCount() + 1;
            AreaCount areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
            if (areaUnlock == null) return;
            if (string.IsNullOrEmpty(areaUnlock.CostItems))
            {
                return;
            }
            else
            {
                // Each pair is rechecked against the current stock just before CostItem. The loop
                // stops at the first pair the player cannot cover.
                string[] itemCostArr = areaUnlock.CostItems.Split('|');
                for (int i = 0; i < itemCostArr.Length; i++)
                {
                    string[] itemCost = itemCostArr[i].Split(';');
                    int itemId = int.Parse(itemCost[0]);
                    int itemNum = int.Parse(itemCost[1]);
                    int itemCnt = player.GetItemNumByCgfId(itemId);
                    if (itemNum > itemCnt)
                    {
                        return;
                    }
                    else
                    {
                        // CostItem takes the config id here, not an item uid.
                        player.CostItem(itemId, itemNum);
                    }
                }
            }
        }

        private static void SubResourceAndGoldCost(PlayerData player, bool isInstant)
        {
            //再扣除资源
            var unlockCount = player.GetCurUnlockAreaCount() + 1;
            AreaCount areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
            if (areaUnlock == null) return;
            // With no resource cost, a timed unlock deducts nothing in this step. An instant
            // unlock pays only the gold for the configured time.
            if (string.IsNullOrEmpty(areaUnlock.CostResources))
            {
                if (isInstant)
                    player.CostResource(ResourceType.Gold, player.TimeExchangeToGold(SpeedType.Building, areaUnlock.Time));
                return;
            }
            else
            {
                // Collects the shortfall per resource type. Dictionary.Add throws if the config
                // lists the same type twice, so each type must appear only once.
                Dictionary<ResourceType, int> resNum = new Dictionary<ResourceType, int>();
                string[] resCostArr = areaUnlock.CostResources.Split('|');
                for (int i = 0; i < resCostArr.Length; i++)
                {
                    string[] itemCost = resCostArr[i].Split(';');
                    ResourceType resType = (ResourceType)int.Parse(itemCost[0]);
                    int resCfgNum = int.Parse(itemCost[1]);
                    var playerHasRes = player.GetAllResourceByResourceType(resType);
                    var surplusNumber = resCfgNum - playerHasRes;
                    // On a shortfall the player's whole stock of that type is spent and the rest
                    // is recorded. For example, needing 500 with 300 owned spends 300 and records
                    // 200.
                    if (surplusNumber > 0)
                    {
                        resNum.Add(resType, (int)surplusNumber);
                        player.CostResource(resType, (int)playerHasRes);
                    }
                    else
                    {
                        player.CostResource(resType, resCfgNum);
                    }
                }

                // Only an instant unlock turns the recorded shortfall into gold and adds the time
                // price. For a timed unlock the shortfall is not charged at all, since
                // CheckResourceEnough required full resources.
                if (isInstant)
                {
                    var needGold = 0;
                    foreach (var kv in resNum)
                    {
                        needGold += player.ResourceExchangeToGoldByType(kv.Key, kv.Value);
                    }
                    needGold += player.TimeExchangeToGold(SpeedType.Building, areaUnlock.Time);
                    player.CostResource(ResourceType.Gold, needGold);
                }
            }
        }

        /// <summary>
        /// An instant unlock records the area at once and posts AreaUnlockedAction with its id. A
        /// timed unlock stores a fresh UnlockingAreaInfo and posts no event.
        /// </summary>
        public static void UnlockArea(PlayerData player, int areaId, bool isInstant)
        {
            if (isInstant)
            {
                player.AddUnlockArea(areaId);
                FunUtil.SafePostEvent(EventHelper.AreaUnlockedAction, areaId);
            }
            else
            {
                // The config row is read before UpdateUnlockingAreaInfo stores the new entry, so
                // it is the row for the same ordinal the costs were taken from.
                UnlockingAreaInfo unlockingAreaInfo = new UnlockingAreaInfo();
                var unlockCount = player.GetCurUnlockAreaCount() + 1;
                var areaUnlock = GdsManager.Instance.GetGds<GdsAreaCount>().GetItemById(unlockCount);
                unlockingAreaInfo.UnlockAreaId = areaId;
                unlockingAreaInfo.PassTime = 0;
                // Config Time is scaled by 1000 into the millisecond units that PassTime and the
                // EndTime arithmetic use. For example, Time 3600 gives a TotalTime of 3,600,000.
                unlockingAreaInfo.TotalTime = areaUnlock.Time * 1000;
                player.UpdateUnlockingAreaInfo(unlockingAreaInfo);
            }
        }

        /// <summary>
        /// Does not recheck ownership, item counts or gold, so CheckUnlockingAreaSpeedUp should run
        /// first. Like that check, it reads UnlockingAreaDic through the indexer.
        /// </summary>
        public static void SpeedUpUnlockingArea(PlayerData player, NotifyUnlockAreaSpeedup notifyUnlockAreaSpeedup)
        {
            UnlockingAreaInfo unlockingAreaInfo = player.UnlockingAreaDic[notifyUnlockAreaSpeedup.UnlockAreaId];
            // The remaining time is measured from the player's last UpdateTime, not from the
            // current clock.
            var remainting = (int)(unlockingAreaInfo.EndTime - player.UpdateTime);
            int num = notifyUnlockAreaSpeedup.Num;

            switch (notifyUnlockAreaSpeedup.CostType)
            {
                case NotifyUnlockAreaSpeedup.Types.CostType.TypeItem:
                    int speedUpValue = 0;
                    ProtoItem speedUpItem = player.GetProtoItemByUId(notifyUnlockAreaSpeedup.ItemId);
                    UFramework.Item itemCfg = GdsManager.Instance.GetGds<GdsItem>().GetItemById(speedUpItem.ItemId);
                    var behaviorCfg = itemCfg.Behavior;
                    // If the item config is unsuitable, the method returns here before anything is
                    // spent or stored.
                    if (behaviorCfg != ItemBehavior.SpeedItem.ToString())
                        return;

                    SpeedType speedType = (SpeedType)itemCfg.Param1;
                    if (speedType != SpeedType.Building && speedType != SpeedType.Normal)
                        return;

                    // Param2 selects the mode. Mode 1 is a flat time per item, with Param3 in
                    // seconds. For example, 2 items with Param3 = 300 add 600,000 ms to PassTime.
                    if (itemCfg.Param2 == 1)
                    {
                        speedUpValue = num * itemCfg.Param3 * 1000;
                    }
                    else if (itemCfg.Param2 == 2)
                    {
                        // Percentage mode compounds per item: each use removes Param3 percent of
                        // what is left. Example: Param3 = 20, num = 2 gives 1 - 0.8^2 = 0.36 of
                        // the remaining time. The remaining time is already in the same units as
                        // PassTime and TotalTime.
                        double curSpeedPercent = 1 - Math.Pow(1 - itemCfg.Param3 / 100f, num);
                        speedUpValue = (int)(remainting * curSpeedPercent);
                    }

                    // Items are spent by config id and by the full requested count, then the gain
                    // is added to PassTime rather than replacing it.
                    player.CostItem(speedUpItem.ItemId, notifyUnlockAreaSpeedup.Num);
                    unlockingAreaInfo.PassTime += speedUpValue;
                    break;
                case NotifyUnlockAreaSpeedup.Types.CostType.TypeGold:
                    var leftTime = unlockingAreaInfo.EndTime - player.UpdateTime;
                    // The gold price uses the same truncation to whole seconds as the check in
                    // CheckSpeedupItemAndGoldEnoungh, so both compute the same amount.
                    var needGold = player.TimeExchangeToGold(SpeedType.Building, (int)(leftTime / 1000));
                    player.CostResource(ResourceType.Gold, needGold);
                    // Setting PassTime to TotalTime marks all of the unlock time as passed, so
                    // paying gold always finishes the unlock in one step.
                    unlockingAreaInfo.PassTime = unlockingAreaInfo.TotalTime;
                    break;
                default:
                    break;
            }

            // The modified UnlockingAreaInfo is written back through UpdateUnlockingAreaInfo for
            // both cost types, and also when the cost type is unknown.
            player.UpdateUnlockingAreaInfo(unlockingAreaInfo);
        }

        #endregion
    }
}
