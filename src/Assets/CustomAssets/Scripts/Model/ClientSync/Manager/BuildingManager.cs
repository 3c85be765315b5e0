/*
 * Validates and applies a player's building actions: building, upgrading, moving, speeding up,
 * placing decorations, slotting and crafting outbuildings, and collecting produced resources.
 * Check methods read the singleton config tables from GdsManager and the passed PlayerData, then
 * return a result code or bool. Mutating methods write changes back through PlayerData and do not
 * re-run those checks, so callers pair them, for example CheckBuildingBuildConditions, then
 * SubAllCost, then CreateBuilding. Most config cost and requirement strings are '|'-separated
 * entries of the form "id;value", parsed inline at each use.
 */
using Com.Albetro.Cod.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using UnityEngine;
using Object = System.Object;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
   /// <summary>
   /// Stateless helper: all state lives in the PlayerData argument and in the config tables reached
   /// through GdsManager.Instance.
   /// </summary>
   public static class BuildingManager
   {

      #region update building

      /// <summary>
      /// Runs four checks in a fixed order and returns the first failure. Every failure maps to
      /// BuildingLimitError except a full queue, which maps to BuildingQueueFull. A new building is
      /// always checked at level 1.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckBuildingBuildConditions(PlayerData player, NotifyBuildingBuild notifyBuildingBuild)
      {
         // 1. check building type id
         if (!CheckBuildingTypeIdValid(player, notifyBuildingBuild.TypeId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // 2. check building queue
         if (!notifyBuildingBuild.IsInstantFinish && !CheckBuildingQueueCountVaild(player))
         {
            return CmdWrapper.Types.ResultCode.BuildingQueueFull;
         }

         // 3. check building instant finish condition
         if (!CheckBuildingInstantFinishValid(player, notifyBuildingBuild.TypeId, notifyBuildingBuild.IsInstantFinish))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // 4. check building position
         if (!CheckBuildingPositionVaild(player, notifyBuildingBuild.TypeId, notifyBuildingBuild.Position.X, notifyBuildingBuild.Position.Z))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         return CmdWrapper.Types.ResultCode.Success;
      }


      /// <summary>
      /// Type-level checks for a brand-new building: the type must be buildable, under its count
      /// limit, have its level-1 prerequisites met, and have its level-1 item cost covered.
      /// Resources and gold are checked separately in CheckBuildingInstantFinishValid.
      /// </summary>
      public static bool CheckBuildingTypeIdValid(PlayerData player, int buildingTypeId)
      {
         // 0. check building move valid
         if (!CheckBuildingMoveVaild(buildingTypeId))
         {
            return false;
         }

         // 1. can build max num
         if (!CheckBuildingMaxNum(player, buildingTypeId))
         {
            return false;
         }

         // 2. can build front
         if (!CheckFrontBuilding(player, buildingTypeId, 1))
         {
            return false;
         }

         // 3. item enough
         if (!CheckItemEnough(player, buildingTypeId, 1))
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Instant finish compares gold with GetResourceNeedGold plus GetTimeNeedGold. A normal build
      /// instead needs every listed resource fully in stock.
      /// </summary>
      public static bool CheckBuildingInstantFinishValid(PlayerData player, int typeId, bool isInstantFinish)
      {
         if (isInstantFinish)
         {
            if (!CheckGoldEnough(player, typeId, 1))
            {
               return false;
            }
         }
         else
         {
            if (!CheckResourceEnough(player, typeId, 1))
            {
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Upgrade validation for an existing building. It fails if the id is unknown or the building
      /// is already upgrading. Otherwise it checks level current+1 against max level,
      /// prerequisites, queue space and then either gold or resources.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckBuildingUpgradeConditions(PlayerData player, NotifyBuildingUpgrade notifyBuildingUpgrade)
      {
         if (player.BuildingDic.ContainsKey(notifyBuildingUpgrade.BuildingId))
         {
            var buildingInfo = player.BuildingDic[notifyBuildingUpgrade.BuildingId];
            if (buildingInfo.IsUpgrade)
            {
               return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            var typeId = buildingInfo.TypeId;
            // Target level is one above the stored level. For example, a level-4 building is
            // checked against the level-5 config rows.
            var level = buildingInfo.Level + 1;

            if (!CheckMaxLevel(typeId, level))
            {
               return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            if (!CheckFrontBuilding(player, typeId, level))
            {
               return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }

            // As with building, an instant upgrade ignores queue capacity.
            if (!notifyBuildingUpgrade.IsInstantFinish && !CheckBuildingQueueCountVaild(player))
            {
               return CmdWrapper.Types.ResultCode.BuildingQueueFull;
            }

            if (notifyBuildingUpgrade.IsInstantFinish)
            {
               if (!CheckGoldEnough(player, typeId, level))
               {
                  return CmdWrapper.Types.ResultCode.BuildingLimitError;
               }

               return CmdWrapper.Types.ResultCode.Success;
            }
            else
            {
               if (!CheckResourceEnough(player, typeId, level))
               {
                  return CmdWrapper.Types.ResultCode.BuildingLimitError;
               }

               return CmdWrapper.Types.ResultCode.Success;
            }
         }
         else
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }
      }

      /// <summary>
      /// Queue capacity comes from row 1 of GdsSetting, and the number in use is the count of
      /// buildings with IsUpgrade set. For example, with BuildingQueueNum 2 and one building
      /// upgrading, 1 &lt; 2 passes; with two upgrading, the check fails.
      /// </summary>
      public static bool CheckBuildingQueueCountVaild(PlayerData player)
      {
         var buildingQueueCount =
            GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).BuildingQueueNum;
         int upgradeCount = player.BuildingDic.Count(buildingInfo => buildingInfo.Value.IsUpgrade);
         return upgradeCount < buildingQueueCount;
      }

      /// <summary>
      /// Returns false for a type missing from GdsBuildingBasic; otherwise the answer comes from
      /// CityMap.CanPlace. selfBuildingUid is passed through so a caller moving an existing
      /// building can name it.
      /// </summary>
      public static bool CheckBuildingPositionVaild(PlayerData player, int typeId, int x, int y, long selfBuildingUid = -1)
      {
         var buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(typeId);
         if (buildingBasic == null)
         {
            return false;
         }

         return CityMap.CanPlace(player, x, y, typeId, selfBuildingUid);
      }

      /// <summary>
      /// Decides whether one more building of this type is allowed. The limit dictionary's keys are
      /// compared against the count after building, and each value holds a Count cap and
      /// prerequisite entries. Without limit rows, only one building of the type is allowed.
      /// </summary>
      public static bool CheckBuildingMaxNum(PlayerData player, int typeId)
      {
         var dbTypeBuilds = player.GetBuildingCountByTypeId(typeId);
         var buildNumAfterBuild = dbTypeBuilds + 1;

         var dicLimit = GdsManager.Instance.GetGds<GdsBuildingLimit>().GetLimitDicByTypeId(typeId);

         //没有前置
         if (dicLimit == null || dicLimit.Count <= 0)
         {
            return buildNumAfterBuild <= 1;
         }

         // realMaxBuildLeven ends as the first key, in enumeration order, that is at least the new
         // count, or as the last key if none is. realMinBuildLevel tracks the smallest key visited
         // before the loop stops.
         int realMaxBuildLeven = -1;
         int realMinBuildLevel = int.MaxValue;

         // Trace with keys {1,3,5} and one existing building: the new count is 2. Key 1 fails 2 <=
         // 1; key 3 passes and breaks, so row 3 is used with min 1.
         foreach (var level in dicLimit.Keys)
         {
            if (realMinBuildLevel > level)
            {
               realMinBuildLevel = level;
            }

            realMaxBuildLeven = level;

            if (buildNumAfterBuild <= realMaxBuildLeven)
            {
               break;
            }
         }

         //特殊情况处理
         if (realMinBuildLevel > buildNumAfterBuild && buildNumAfterBuild == 1)
         {
            return true;
         }


         if (!dicLimit.ContainsKey(realMaxBuildLeven))
         {
            return false;
         }

         var gdsBuildNum = dicLimit[realMaxBuildLeven];

         // The chosen row's Count caps the total. If row 3 has Count 2, a third building (new
         // count 3) is rejected.
         if (gdsBuildNum.Count < buildNumAfterBuild)
         {
            return false;
         }

         // RemoveEmptyEntries lets the string carry stray or trailing '|' separators here. Each
         // remaining entry must have the form "typeId;level".
         var reqs = gdsBuildNum.FrontBuildingIds.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
         // Looks for any prerequisite whose required level exceeds the player's highest level of
         // that type. If one is found, checkRet is true and the method returns false.
         var checkRet = reqs.Select(t => t.Split(';')).Select(req => new {req, reqTypeId = int.Parse(req[0])})
            .Select(a => new {frontEntry = a, reqLevel = int.Parse(a.req[1])})
            .Where(a => a.reqLevel > player.GetBuildingMaxLevelFromTypeId(a.frontEntry.reqTypeId)).Select(a => a.frontEntry.reqTypeId)
            .Any();

         return !checkRet;
      }


      /// <summary>
      /// Fails for unknown types; otherwise the level must not exceed the type's MaxLevel, so a
      /// MaxLevel-10 type accepts upgrades up to level 10.
      /// </summary>
      public static bool CheckMaxLevel(int typeId, int level)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingBasic>();
         var buildingGds = gds.GetItemById(typeId);
         if (buildingGds == null)
         {
            return false;
         }

         return level <= buildingGds.MaxLevel;
      }

      /// <summary>
      /// Checks the "typeId;level" prerequisites of the config row for this exact level. A missing
      /// row counts as failure, while an empty prerequisite string counts as success. The loop
      /// stops at the first unmet entry, for example "3;5" when the player's best type-3 building
      /// is level 4.
      /// </summary>
      public static bool CheckFrontBuilding(PlayerData player, int typeId, int level)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingLevel>();
         var buildingLevelGds = gds.GetItemById(typeId, level);
         if (buildingLevelGds == null)
         {
            return false;
         }

         if (string.IsNullOrEmpty(buildingLevelGds.FrontBuildingIds))
         {
            return true;
         }

         // This split does not drop empty entries, so every '|'-separated piece must parse as two
         // integers.
         var reqNewArr = buildingLevelGds.FrontBuildingIds.Split('|');
         bool bFlag = false;
         foreach (var s in reqNewArr)
         {
            var reqient = s.Split(';');
            var reqTypeId = int.Parse(reqient[0]);
            var reqLevel = int.Parse(reqient[1]);
            if (reqLevel > player.GetBuildingMaxLevelFromTypeId(reqTypeId))
            {
               bFlag = true;
               break;
            }
         }

         return !bFlag;
      }


      /// <summary>
      /// Same row lookup as CheckFrontBuilding, but its "itemCfgId;count" entries are compared with
      /// the player's held count of that item. Any single shortfall fails the check.
      /// </summary>
      public static bool CheckItemEnough(PlayerData player, int typeId, int level)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingLevel>();
         var buildingLevelGds = gds.GetItemById(typeId, level);
         if (buildingLevelGds == null)
         {
            return false;
         }

         if (string.IsNullOrEmpty(buildingLevelGds.ItemCost))
         {
            return true;
         }

         var reqNewArr = buildingLevelGds.ItemCost.Split('|');
         bool bFlag = false;
         foreach (var s in reqNewArr)
         {
            var reqient = s.Split(';');
            var reqTypeId = int.Parse(reqient[0]);
            var reqNum = int.Parse(reqient[1]);
            int num = player.GetItemNumByCgfId(reqTypeId);
            if (reqNum > num)
            {
               bFlag = true;
               break;
            }
         }

         return !bFlag;
      }

      /// <summary>
      /// The result is decided only by the Unmovable flag, where 1 rejects the type. Other values,
      /// including 0, pass.
      /// </summary>
      public static bool CheckBuildingMoveVaild(int typeId)
      {
         BuildingBasic buildingGds = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(typeId);
         return buildingGds.Unmovable != 1;
      }
      
      /// <summary>
      /// Returns true for types whose Decoration flag is nonzero and false for unknown types.
      /// </summary>
      public static bool CheckBuildingDecoration(int typeId)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingBasic>();
         var buildingBasic = gds.GetItemById(typeId);
         if (buildingBasic == null)
         {
            return false;
         }

         return buildingBasic.Decoration != 0;
      }
      
      /// <summary>
      /// Total gold for an instant finish is the gold equivalent of any resource shortfall plus the
      /// gold price of the build time. Equality is enough to pass.
      /// </summary>
      public static bool CheckGoldEnough(PlayerData player, int typeId, int level)
      {
         int cost = GetResourceNeedGold(player, typeId, level) + GetTimeNeedGold(player, typeId, level);
         return player.Gold >= cost;
      }

      /// <summary>
      /// Returns int.MaxValue when the level row is missing and 0 when there is no resource cost.
      /// Otherwise it sums, per entry, the gold price of max(0, required - owned) for that resource
      /// type. For example, needing 1000 of a resource with 700 owned prices a delta of 300, while
      /// fully owned resources add a delta of 0.
      /// </summary>
      public static int GetResourceNeedGold(PlayerData player, int typeId, int level)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingLevel>();
         var buildingLevelGds = gds.GetItemById(typeId, level);
         if (buildingLevelGds == null)
         {
            return int.MaxValue;
         }

         var gold = 0;
         if (string.IsNullOrEmpty(buildingLevelGds.ResourceCost))
         {
            return gold;
         }

         var reqNewArr = buildingLevelGds.ResourceCost.Split('|');

         return reqNewArr.Select(t => t.Split(';')).Select(resourceCost => new
                 {resourceCost, reqResourceType = (ResourceType) int.Parse(resourceCost[0])}).Select(a =>
                 new {costEntry = a, reqResourceCount = int.Parse(a.resourceCost[1])})
            .Select(a => new {countEntry = a, delta = (int) Math.Max(0, a.reqResourceCount - player.GetAllResourceByResourceType(a.costEntry.reqResourceType))})
            .Sum(a => player.ResourceExchangeToGoldByType(a.countEntry.costEntry.reqResourceType, a.delta));
      }

      /// <summary>
      /// Time is priced after subtracting ClientSyncConsts.Building.BaseFreeTime from BuildTime.
      /// The speed-up code subtracts the same constant from remaining milliseconds divided by 1000,
      /// matching TotalTime = BuildTime * 1000.
      /// </summary>
      public static int GetTimeNeedGold(PlayerData player, int typeId, int level)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingLevel>();
         var buildingLevelGds = gds.GetItemById(typeId, level);
         if (buildingLevelGds == null)
         {
            return int.MaxValue;
         }
         var needTime = buildingLevelGds.BuildTime;
         return player.TimeExchangeToGold(SpeedType.Building, needTime-ClientSyncConsts.Building.BaseFreeTime);
      }

      /// <summary>
      /// Passes only when every "resourceType;count" entry is fully covered by
      /// GetAllResourceByResourceType. A missing level row fails; an empty cost string passes.
      /// </summary>
      public static bool CheckResourceEnough(PlayerData player, int typeId, int level)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingLevel>();
         var buildingLevelGds = gds.GetItemById(typeId, level);
         if (buildingLevelGds == null)
         {
            return false;
         }

         if (string.IsNullOrEmpty(buildingLevelGds.ResourceCost))
         {
            return true;
         }

         var reqNewArr = buildingLevelGds.ResourceCost.Split('|');
         var resourceCostArr =  reqNewArr.Select(t => t.Split(';')).Select(resourceCost => new
         {
            resourceCost, reqResourceType = (ResourceType) int.Parse(resourceCost[0])
         }).Select(a => new
         {
            costEntry = a, reqResourceCount = int.Parse(a.resourceCost[1])
         }).Where(a => a.reqResourceCount > player.GetAllResourceByResourceType(a.costEntry.reqResourceType)).Select(a => a.costEntry.reqResourceType);
         return !resourceCostArr.Any();
      }

      /// <summary>
      /// Charges items first, then resources and, for instant actions, gold. Nothing here checks
      /// affordability; the amounts charged are clamped to what the player holds.
      /// </summary>
      public static void SubAllCost(PlayerData player, int typeId, int level, bool isInstant)
      {
         // item cost
         SubItemCost(player, typeId, level);

         // resource cost and gold cost 
         SubResourceAndGoldCost(player, typeId, level, isInstant);
      }


      /// <summary>
      /// Charges each "itemCfgId;count" entry, but never more than is held. For example, a cost of
      /// 5 with 3 held charges 3.
      /// </summary>
      private static void SubItemCost(PlayerData player, int typeId, int level)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingLevel>();
         var buildingLevelGds = gds.GetItemById(typeId, level);
         if (buildingLevelGds == null)
         {
            return;
         }

         if (string.IsNullOrEmpty(buildingLevelGds.ItemCost))
         {
            return;
         }

         var reqNewArr = buildingLevelGds.ItemCost.Split('|');
         foreach (var s in reqNewArr)
         {
            var reqient = s.Split(';');
            var reqTypeId = int.Parse(reqient[0]);
            var reqNum = int.Parse(reqient[1]);
            int num = player.GetItemNumByCgfId(reqTypeId);
            player.CostItem(reqTypeId, num >= reqNum ? reqNum : num);
         }
      }

      /// <summary>
      /// For each resource entry, charges the full amount if it is held; otherwise it charges
      /// everything held and records the shortfall. Non-instant actions stop after that, so a
      /// shortfall is simply not charged. Instant actions then pay the shortfall's gold price plus
      /// the time price in one gold charge.
      /// </summary>
      private static void SubResourceAndGoldCost(PlayerData player, int typeId, int level, bool isInstant)
      {
         var gds = GdsManager.Instance.GetGds<GdsBuildingLevel>();
         var buildingLevelGds = gds.GetItemById(typeId, level);
         if (buildingLevelGds == null)
         {
            return;
         }

         // With no resource cost, only an instant action is charged, paying the time price in
         // gold.
         if (string.IsNullOrEmpty(buildingLevelGds.ResourceCost))
         {
            if (isInstant)
               player.CostResource(ResourceType.Gold, player.TimeExchangeToGold(SpeedType.Building, buildingLevelGds.BuildTime-ClientSyncConsts.Building.BaseFreeTime));
            return;
         }

         var dicResourceCost = new Dictionary<ResourceType, int>();
         var reqNewArr = buildingLevelGds.ResourceCost.Split('|');
         foreach (var s in reqNewArr)
         {
            var resourceCost = s.Split(';');
            var resourceType = (ResourceType) int.Parse(resourceCost[0]);
            var resourceConst = int.Parse(resourceCost[1]);
            var resourceNum = player.GetAllResourceByResourceType(resourceType);
            // Example: a cost of 1000 with 700 held gives delta 300, so 700 is charged now and 300
            // is priced in gold below if instant.
            var delta = resourceConst - resourceNum;
            if (delta > 0)
            {
               dicResourceCost.Add(resourceType, (int)delta);
               player.CostResource(resourceType, (int)resourceNum);
            }
            else
            {
               player.CostResource(resourceType, resourceConst);
            }
         }
         
         if (!isInstant)
         {
            return;
         }
         
         // Same pricing as GetResourceNeedGold and GetTimeNeedGold, but using the shortfalls
         // recorded above rather than re-reading holdings after the resources were spent.
         var goldCost =  dicResourceCost.Sum(i => player.ResourceExchangeToGoldByType(i.Key, i.Value));
         goldCost += player.TimeExchangeToGold(SpeedType.Building, buildingLevelGds.BuildTime-ClientSyncConsts.Building.BaseFreeTime);
         player.CostResource(ResourceType.Gold, goldCost);
      }

      /// <summary>
      /// Creates and stores a new building record. It returns null and stores nothing if the level
      /// row is missing. The id is the current DateTime.Now.Ticks value.
      /// </summary>
      public static BuildingInfo CreateBuilding(PlayerData playerData, int typeId, int level, int x, int y, BuildingDirection direction,bool isInstant)
      {
         var levelGds = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(typeId, level);
         if (levelGds == null)
         {
            return null;
         }

         var buildingInfo = new BuildingInfo
         {
            BuildingId = DateTime.Now.Ticks,
            TypeId = typeId,
            Position = new TileCoordinate {X = x, Z = y},
            Direction = direction
         };
         // An instant build stores the target level directly and runs the unlock-tip check for it.
         if (isInstant)
         {
            buildingInfo.Level = level;
            playerData.CheckUnlockTips(buildingInfo);
         }
         else
         {
            // A timed build is stored one level below the target, with IsUpgrade set. For a
            // level-1 build, it sits at level 0 while under construction, and TotalTime is
            // BuildTime scaled by 1000.
            buildingInfo.Level = level - 1;
            buildingInfo.IsUpgrade = true;
            buildingInfo.PassTime = 0;
            buildingInfo.TotalTime = levelGds.BuildTime * 1000;
         }

         playerData.UpdateBuildingInfo(buildingInfo);

         return buildingInfo;
      }

      /// <summary>
      /// Applies an upgrade to a new BuildingInfo built from the stored one, then writes it back
      /// with UpdateBuildingInfo. level is the target level. A missing config row makes the method
      /// return without writing anything.
      /// </summary>
      public static void UpgradeBuilding(PlayerData playerData, long buildingId, int level, bool isInstant)
      {
         var buildingInfo = playerData.GetBuildingInfoById(buildingId);
         var buildingInfoCopy = new BuildingInfo(buildingInfo);
         var levelGds = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(buildingInfoCopy.TypeId, level);
         if (levelGds == null)
         {
            return;
         }

         if (isInstant)
         {
            buildingInfoCopy.Level = level;
            playerData.CheckUnlockTips(buildingInfoCopy);
            // Only the instant path grants the level's RewardExp in this method; the timed path
            // grants none here.
            playerData.AddResource(ResourceType.Exp, levelGds.RewardExp);
         }
         else
         {
            // A timed upgrade keeps the current level (target - 1) and starts a fresh timer:
            // PassTime 0, TotalTime = BuildTime * 1000.
            buildingInfoCopy.Level = level - 1;
            buildingInfoCopy.IsUpgrade = true;
            buildingInfoCopy.PassTime = 0;
            buildingInfoCopy.TotalTime = levelGds.BuildTime * 1000;
         }

         playerData.UpdateBuildingInfo(buildingInfoCopy);
      }

      /// <summary>
      /// Overwrites position and direction with no placement check of its own;
      /// CheckBuildingPositionVaild with this building's id is the matching check. The y argument
      /// is stored as Position.Z.
      /// </summary>
      public static void MoveBuilding(PlayerData playerData, long buildingId, int x, int y, BuildingDirection direction)
      {
         var buildingInfo = playerData.GetBuildingInfoById(buildingId);
         var buildingInfoCopy = new BuildingInfo(buildingInfo);

         buildingInfoCopy.Position.X = x;
         buildingInfoCopy.Position.Z = y;
         buildingInfoCopy.Direction = direction;
         playerData.UpdateBuildingInfo(buildingInfoCopy);
      }

      #endregion

      #region speed up building

      /// <summary>
      /// Validates a speed-up request for a known building. Failures return BuildingLimitError for
      /// unknown buildings, the free limit and lack of gold, and ItemNotEnough for item problems or
      /// an unknown cost type.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckSpeedupBuildingConditions(PlayerData player,
         NotifyBuildingSpeedup notifyBuildingSpeedup)
      {
         var buildingId = notifyBuildingSpeedup.BuildingId;
         var costType = notifyBuildingSpeedup.CostType;
         var itemId = notifyBuildingSpeedup.ItemId;
         var num = notifyBuildingSpeedup.Num;
         
         if (player.BuildingDic.ContainsKey(buildingId))
         {
            var buildingInfo = player.BuildingDic[buildingId];
            switch (costType)
            {  
               case NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree:
                  // Free speed-up is allowed only when EndTime - UpdateTime is at most 300000. At
                  // the millisecond scale the other branches use, that is five minutes.
                  if (buildingInfo.EndTime - player.UpdateTime > 300000)
                  {
                     return CmdWrapper.Types.ResultCode.BuildingLimitError;
                  }

                  break;
               case NotifyBuildingSpeedup.Types.SpeedupCostType.TypeItem:
                  var protoItem = player.GetProtoItemByUId(itemId);
                  // Item requests need at least num of the item held by uid. The item's config
                  // must also be a SpeedItem whose Param1 speed type is Building or Normal.
                  if (protoItem.Count < num)
                  {
                     return CmdWrapper.Types.ResultCode.ItemNotEnough;
                  }

                  var gdsItem = GdsManager.Instance.GetGds<GdsItem>().GetItemById(protoItem.ItemId);
                  var behavior = gdsItem.Behavior;
                  if (behavior != ItemBehavior.SpeedItem.ToString())
                  {
                     return CmdWrapper.Types.ResultCode.ItemNotEnough;
                  }

                  var speedType = (SpeedType) gdsItem.Param1;
                  if (speedType != SpeedType.Building && speedType != SpeedType.Normal)
                  {
                     return CmdWrapper.Types.ResultCode.ItemNotEnough;
                  }

                  break;
               case NotifyBuildingSpeedup.Types.SpeedupCostType.TypeRechargecurrency:
                  var deltaTime = buildingInfo.EndTime - player.UpdateTime;
                  // Remaining milliseconds are turned into seconds, and BaseFreeTime is subtracted
                  // before pricing. For example, 600000 ms remaining prices 600 - BaseFreeTime.
                  var needGold = player.TimeExchangeToGold(SpeedType.Building, (int)(deltaTime / 1000 - ClientSyncConsts.Building.BaseFreeTime));
                  if (player.Gold < needGold)
                  {
                     return CmdWrapper.Types.ResultCode.BuildingLimitError;
                  }

                  break;
               default:
                  return CmdWrapper.Types.ResultCode.ItemNotEnough;
            }

            return CmdWrapper.Types.ResultCode.Success;
         }
         else
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }
      }

      /// <summary>
      /// Applies a speed-up to a new BuildingInfo built from the stored one and writes it back; an
      /// unknown building id changes nothing. minusTime is the remaining time, EndTime -
      /// UpdateTime, in milliseconds. Level is not changed in this method.
      /// </summary>
      public static void SpeedUpBuilding(PlayerData player, NotifyBuildingSpeedup notifyBuildingSpeedup)
      {
         var buildingId = notifyBuildingSpeedup.BuildingId;
         var costType = notifyBuildingSpeedup.CostType;
         var itemId = notifyBuildingSpeedup.ItemId;
         var num = notifyBuildingSpeedup.Num;

         if (player.BuildingDic.ContainsKey(buildingId))
         {
            var buildingInfo = player.BuildingDic[buildingId];
            var buildingInfocopy = new BuildingInfo(buildingInfo);
            var minusTime = (int)(buildingInfocopy.EndTime - player.UpdateTime);
            switch (costType)
            {  
               case NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree:
                  // Marks the timer complete by setting PassTime to TotalTime and clearing
                  // IsUpgrade.
                  buildingInfocopy.PassTime = buildingInfocopy.TotalTime;
                  buildingInfocopy.IsUpgrade = false;
                  break;
               case NotifyBuildingSpeedup.Types.SpeedupCostType.TypeItem:
                  var addTime = 0;
                  var protoItem = player.GetProtoItemByUId(itemId);

                  var gdsItem = GdsManager.Instance.GetGds<GdsItem>().GetItemById(protoItem.ItemId);
                  var behavior = gdsItem.Behavior;
                  // The item checks repeat those in CheckSpeedupBuildingConditions. Returning
                  // early leaves both the item and the building untouched.
                  if (behavior != ItemBehavior.SpeedItem.ToString())
                  {
                     return;
                  }

                  var speedType = (SpeedType) gdsItem.Param1;
                  if (speedType != SpeedType.Building && speedType != SpeedType.Normal)
                  {
                     return;
                  }

                  if (gdsItem.Param2 == 1)
                  {
                     // Flat items add Param3 seconds per use, converted to milliseconds. For
                     // example, Param3 60 with num 3 adds 180000. For any Param2 other than 1 or
                     // 2, addTime stays 0.
                     addTime = num * gdsItem.Param3 * 1000;
                  }
                  else if (gdsItem.Param2 == 2)
                  {
                     // Percentage items take Param3 percent of the remaining time per use,
                     // compounded over num uses. With Param3 = 20 and num = 2, 1 - 0.8^2 = 0.36 of
                     // minusTime is added. minusTime is already in milliseconds, so the result
                     // is in milliseconds like the flat case.
                     addTime = (int)(minusTime * (1 - Math.Pow(1f - (gdsItem.Param3 / 100f), num)));
                  }

                  // Items are looked up by instance uid but charged by config id via
                  // protoItem.ItemId.
                  player.CostItem(protoItem.ItemId, num);

                  // Item speed-ups only advance PassTime; IsUpgrade is left as it was in this
                  // branch.
                  buildingInfocopy.PassTime += addTime;
                  break;
               case NotifyBuildingSpeedup.Types.SpeedupCostType.TypeRechargecurrency:
                  // Uses the same gold formula as the matching check, then marks the timer
                  // complete just as the free branch does.
                  var needGold = player.TimeExchangeToGold(SpeedType.Building, minusTime / 1000 - ClientSyncConsts.Building.BaseFreeTime);
                  player.CostResource(ResourceType.Gold, needGold);
                  buildingInfocopy.PassTime = buildingInfocopy.TotalTime;
                  buildingInfocopy.IsUpgrade = false;
                  break;
            }

            player.UpdateBuildingInfo(buildingInfocopy);
         }
      }
      #endregion

      /// <summary>
      /// Returns the value paired with buffType in the level row's Buff list, or 0 if the type is
      /// absent. A buildingLevel of -1 means the player's highest level of that building type.
      /// </summary>
      public static int GetBuildingEffectValue(PlayerData player, BuildingBuffType buffType, int buildingTypeId, int buildingLevel = -1)
      {
         int level = 0;
         if (buildingLevel == -1)
         {
            level = player.GetBuildingMaxLevelFromTypeId(buildingTypeId);
         }else
         {
            level = buildingLevel;
         }

         var valueString = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(buildingTypeId, level).Buff;
         var valueList = FunUtil.GetListFromString(valueString);
         // Each parsed entry is read as [buffType, value], and the first matching type wins. For
         // example, entries [[3,10],[5,20]] with buffType 5 return 20.
         foreach (var value in valueList)
         {
            if (value[0] == (int)buffType)
            {
               return value[1];
            }
         }

         return 0;
      }

      #region decoration

      /// <summary>
      /// Uses the same copy-and-overwrite steps as MoveBuilding, with no placement check here.
      /// </summary>
      public static void PlaceDecorationBuilding(PlayerData playerData, long buildingId, int x, int y, BuildingDirection direction)
      {
         var buildingInfo = playerData.GetBuildingInfoById(buildingId);
         var buildingInfoCopy = new BuildingInfo(buildingInfo);

         buildingInfoCopy.Position.X = x;
         buildingInfoCopy.Position.Z = y;
         buildingInfoCopy.Direction = direction;
         playerData.UpdateBuildingInfo(buildingInfoCopy);
      }
      
      /// <summary>
      /// Moves a decoration to ClientSyncConsts.Building.PackageDecorationPosition on both axes.
      /// The record stays in the building dictionary, and its direction is kept.
      /// </summary>
      public static void PickupDecorationBuilding(PlayerData playerData, long buildingId)
      {
         var buildingInfo = playerData.GetBuildingInfoById(buildingId);
         var buildingInfoCopy = new BuildingInfo(buildingInfo);
         buildingInfoCopy.Position.X = ClientSyncConsts.Building.PackageDecorationPosition;
         buildingInfoCopy.Position.Z = ClientSyncConsts.Building.PackageDecorationPosition;
         playerData.UpdateBuildingInfo(buildingInfoCopy);
      }

      #endregion

      #region out building

      /// <summary>
      /// Inserting needs three things: the slot must be unlocked by the host building's level, the
      /// slot must be empty, and the outbuilding's config id must be listed for the host's type.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckOutBuildingInset(PlayerData player, NotifyOutBuildingInset notifyOutBuildingInset)
      {
         // slot check
         if (!IsOutBuildingSlotUnlock(player, notifyOutBuildingInset.BuildingId, notifyOutBuildingInset.IndexId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // building has out building
         if (HasOutBuildingInSlot(player, notifyOutBuildingInset.BuildingId, notifyOutBuildingInset.IndexId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // check valid out building
         if (!IsOutBuildingValid(player, notifyOutBuildingInset.BuildingId, notifyOutBuildingInset.OutBuildingUid))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }


         return CmdWrapper.Types.ResultCode.Success;
      }

      /// <summary>
      /// An ItemUid of 0 skips the item check; any other uid must have a held count above 0. The
      /// slot must be unlocked and currently occupied.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckOutBuildingRemove(PlayerData player,
         NotifyOutBuildingRemove notifyOutBuildingRemove)
      {
         // check item uid
         if (notifyOutBuildingRemove.ItemUid != 0)
         {
            var hasItemToRemove = player.GetItemNumByUid(notifyOutBuildingRemove.ItemUid);
            if (hasItemToRemove <= 0)
            {
               return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }
         }

         // slot check
         if (!IsOutBuildingSlotUnlock(player, notifyOutBuildingRemove.BuildingId, notifyOutBuildingRemove.IndexId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // building has out building
         if (!HasOutBuildingInSlot(player, notifyOutBuildingRemove.BuildingId, notifyOutBuildingRemove.IndexId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         return CmdWrapper.Types.ResultCode.Success;
      }

      /// <summary>
      /// Combines the remove checks with the insert-validity check for the new outbuilding uid.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckOutBuildingChange(PlayerData player,
         NotifyOutBuildingChange notifyOutBuildingChange)
      {
         // check item uid
         if (notifyOutBuildingChange.ItemUid != 0)
         {
            var hasItemToRemove = player.GetItemNumByUid(notifyOutBuildingChange.ItemUid);
            if (hasItemToRemove <= 0)
            {
               return CmdWrapper.Types.ResultCode.BuildingLimitError;
            }
         }

         // slot check
         if (!IsOutBuildingSlotUnlock(player, notifyOutBuildingChange.BuildingId, notifyOutBuildingChange.IndexId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // building has out building
         if (!HasOutBuildingInSlot(player, notifyOutBuildingChange.BuildingId, notifyOutBuildingChange.IndexId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // check valid out building
         if (!IsOutBuildingValid(player, notifyOutBuildingChange.BuildingId,
            notifyOutBuildingChange.OutBuildingUid))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         return CmdWrapper.Types.ResultCode.Success;
      }


      /// <summary>
      /// Mixture checks use the outbuilding config id, not an instance uid. The config must have a
      /// nonzero MaterialCost, and the player's Material must cover MaterialCost * Num.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckOutBuildingMixture(PlayerData player,
         NotifyOutBuildingMixture notifyOutBuildingMixture)
      {
         // 1. check can mixture
         if (!IsOutBuildingCanMixture(notifyOutBuildingMixture.OutBuildingCfgId))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // 2. check material
         if (!IsOutBuildingMaterialEnough(player, notifyOutBuildingMixture.OutBuildingCfgId,
            notifyOutBuildingMixture.Num))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         return CmdWrapper.Types.ResultCode.Success;
      }
      
      /// <summary>
      /// Breakdown works on an owned instance uid. The instance must hold at least Num and have a
      /// nonzero MaterialGain in its config.
      /// </summary>
      public static CmdWrapper.Types.ResultCode CheckOutBuildingBreakdown(PlayerData player,
         NotifyOutBuildingBreakdown notifyOutBuildingBreakdown)
      {
         // 1. check count
         if (!IsOutBuildingCountEnough(player, notifyOutBuildingBreakdown.OutBuildingUid, notifyOutBuildingBreakdown.Num))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         // 2. check can breakdown
         if (!IsOutBuildingCanBreakdown(player, notifyOutBuildingBreakdown.OutBuildingUid))
         {
            return CmdWrapper.Types.ResultCode.BuildingLimitError;
         }

         return CmdWrapper.Types.ResultCode.Success;
      }
      
      /// <summary>
      /// A MaterialCost of 0 marks a config that cannot be mixed; a missing config also fails.
      /// </summary>
      private static bool IsOutBuildingCanMixture(int outBuildingCfgId)
      {
         var outBuildingGds = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outBuildingCfgId);
         if (outBuildingGds == null)
         {
            return false;
         }

         if (outBuildingGds.MaterialCost == 0)
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// The outBuildingUid parameter receives the config id from CheckOutBuildingMixture and is
      /// looked up in GdsOutbuildings as one. For example, MaterialCost 50 with num 3 needs 150
      /// Material.
      /// </summary>
      private static bool IsOutBuildingMaterialEnough(PlayerData player, int outBuildingUid, int num)
      {
         var outBuildingGds = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outBuildingUid);
         if (outBuildingGds == null)
         {
            return false;
         }

         if (outBuildingGds.MaterialCost == 0)
         {
            return false;
         }

         var hasMaterial = player.GetAllResourceByResourceType(ResourceType.Material);
         var needMaterial = outBuildingGds.MaterialCost * num;
         if (hasMaterial < needMaterial)
         {
            return false;
         }

         return true;
      }
      
      /// <summary>
      /// Fails for an unknown uid or when the instance's Count is below num; equality passes.
      /// </summary>
      private static bool IsOutBuildingCountEnough(PlayerData player, long outBuildingUid, int num)
      {
         var outBuildingInfo = player.GetOutBuildingInfoByUid(outBuildingUid);
         if (outBuildingInfo == null)
         {
            return false;
         }

         var count = outBuildingInfo.Count;

         if (count < num)
         {
            return false;
         }

         return true;
      }
      
      /// <summary>
      /// A MaterialGain of 0 marks a config that cannot be broken down.
      /// </summary>
      private static bool IsOutBuildingCanBreakdown(PlayerData player, long outBuildingUid)
      {
         var outBuildingInfo = player.GetOutBuildingInfoByUid(outBuildingUid);
         if (outBuildingInfo == null)
         {
            return false;
         }

         var outBuildingGds = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outBuildingInfo.ConfigId);
         if (outBuildingGds.MaterialGain == 0)
         {
            return false;
         }

         return true;
      }
      

      /// <summary>
      /// Slot indexes are 1-based and read from UnlockLevel[indexId - 1]. With UnlockLevel [1, 5,
      /// 10], slot 2 needs level 5. Index 0 or any index past the list's end fails.
      /// </summary>
      public static bool IsOutBuildingSlotUnlock(PlayerData player, long buildingUid, int indexId)
      {
         if (indexId < 1)
         {
            return false;
         }

         var buildingInfo = player.GetBuildingInfoById(buildingUid);
         var buildingTypeId = buildingInfo.TypeId;
         var buildingLevel = buildingInfo.Level;

         var buildingGds = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingTypeId);
         var slotUnlockList = buildingGds.UnlockLevel;
         
         if (indexId > slotUnlockList.Count)
         {
            return false;
         }

         var requireLevel = slotUnlockList[indexId-1];
         
         return buildingLevel >= requireLevel;
      }
      
      private static bool HasOutBuildingInSlot(PlayerData player, long buildingUId, int indexId)
      {
         return player.HasOutBuildingInSlot(buildingUId, indexId);
      }

      /// <summary>
      /// Passes when the outbuilding instance's ConfigId appears in the host type's Outbuildings
      /// list.
      /// </summary>
      private static bool IsOutBuildingValid(PlayerData player, long buildingUid, long outBuildingUid)
      {
         var outBuildingInfo = player.GetOutBuildingInfoByUid(outBuildingUid);
         var outBuildingCfgId = outBuildingInfo.ConfigId;
         
         var buildingInfo = player.GetBuildingInfoById(buildingUid);
         var buildingTypeId = buildingInfo.TypeId;
         
         var buildingGds = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingTypeId);
         var outBuildingList = buildingGds.Outbuildings;
          
         return outBuildingList.Any(s => s == outBuildingCfgId);
      }



      /// <summary>
      /// These three methods pass straight through to PlayerData and return whatever BuildingInfo
      /// it returns.
      /// </summary>
      public static BuildingInfo InsetOutBuilding(PlayerData player, long buildingUid, int indexId, long outBuildingUid)
      {
         return player.InsetOutBuilding(buildingUid, indexId, outBuildingUid);
      }

      public static BuildingInfo RemoveOutBuilding(PlayerData player, long buildingUid, int indexId, long itemUid)
      {
         return player.RemoveOutBuilding(buildingUid, indexId, itemUid);
      }

      public static BuildingInfo ChangeOutBuilding(PlayerData player, long buildingUid, int indexId, long newOutBuildingUid, long itemUid)
      {
         return player.ChangeOutBuilding(buildingUid, indexId, newOutBuildingUid, itemUid);
      }
      
      
      /// <summary>
      /// Writes a record keyed only by ConfigId with the summed count and no UId. For example, 2
      /// held plus num 3 stores Count 5. Material is charged separately via
      /// SubMaterialsByOutBuilding.
      /// </summary>
      public static void OutBuildingMixture(PlayerData player, int outBuildingCfgId, int num)
      {
         var hasCount = player.GetOutBuildingCountByCfgId(outBuildingCfgId);
         var outBuildingInfo = new OutBuildingInfo();
         outBuildingInfo.Count = num + hasCount;
         outBuildingInfo.ConfigId = outBuildingCfgId;
         player.UpdateOutBuildingInfo(outBuildingInfo);
      }
      
      /// <summary>
      /// Writes the same uid and config with Count reduced by num, for example 5 - 2 = 3.
      /// AddMaterialsByOutBuilding reads the ConfigId through this uid, so the entry must still be
      /// found when it is called.
      /// </summary>
      public static void OutBuildingBreakdown(PlayerData player, long outBuildingUid, int num)
      {
         var hasCount = player.GetOutBuildingCountByUid(outBuildingUid);
         var outBuildingCfgId = player.GetOutBuildingInfoByUid(outBuildingUid).ConfigId;
         var outBuildingInfo = new OutBuildingInfo();
         outBuildingInfo.UId = outBuildingUid;
         outBuildingInfo.Count = hasCount - num;
         outBuildingInfo.ConfigId = outBuildingCfgId;
         player.UpdateOutBuildingInfo(outBuildingInfo);
      }

      /// <summary>
      /// Charges MaterialCost * num Material for a config id, matching the amount
      /// IsOutBuildingMaterialEnough checked.
      /// </summary>
      public static void SubMaterialsByOutBuilding(PlayerData player, int outBuildingCfgId, int num)
      {
         var outBuildingGds = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outBuildingCfgId);
         int cost = outBuildingGds.MaterialCost * num;
         player.CostResource(ResourceType.Material, cost);
      }

      /// <summary>
      /// Grants MaterialGain * num Material, with the config found through the instance uid.
      /// </summary>
      public static void AddMaterialsByOutBuilding(PlayerData player, long outBuildingUid, int num)
      {
         var outBuildingCfgId = player.GetOutBuildingInfoByUid(outBuildingUid).ConfigId;
         var outBuildingGds = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(outBuildingCfgId);
         int gain = outBuildingGds.MaterialGain * num;
         player.AddResource(ResourceType.Material, gain);
      }

      #endregion

      #region building resource

      /// <summary>
      /// Collection needs at least five minutes of production stored, using integer division:
      /// ValuePerHour 1200 gives a minimum of 1200 * 5 / 60 = 100. If the player's storage is
      /// already full, it posts BuildingResourceRecFullAction and fails.
      /// </summary>
      public static bool CheckBuildingResourceCollect(PlayerData player, BuildingInfo buildingInfo)
      {
         if (buildingInfo == null)
         {
            return false;
         }

         if (buildingInfo.BuildingResource == null ||
             buildingInfo.BuildingResource.ResourceValue < buildingInfo.BuildingResource.ValuePerHour * 5 / 60)
         {
            return false;
         }

         if (player.GetAllResourceByResourceType(buildingInfo.BuildingResource.ResourceType) >=
             player.GetMaxResourceByResouceType(buildingInfo.BuildingResource.ResourceType))
         {
            FunUtil.SafePostEvent(EventHelper.BuildingResourceRecFullAction, buildingInfo.BuildingId, buildingInfo.BuildingResource.ResourceType);
            return false;
         }

         return true;
      }

      /// <summary>
      /// Collects up to the player's free storage for this resource type, starting with the given
      /// building. It needs BuildingResource to be non-null, which CheckBuildingResourceCollect
      /// tests.
      /// </summary>
      public static void BuildingResourceCollect(PlayerData player, BuildingInfo buildingInfo)
      {
         var canRecValue = (int) (player.GetMaxResourceByResouceType(buildingInfo.BuildingResource.ResourceType) -
                                 player.GetAllResourceByResourceType(buildingInfo.BuildingResource
                                    .ResourceType));
         var totalCollectValue = 0;

         var oneCollectValue = CollectOneBuildingResource(player, buildingInfo, canRecValue);
         totalCollectValue += oneCollectValue;
         canRecValue -= oneCollectValue;

        

         // Any capacity left is filled from other buildings producing the same resource type,
         // highest level first. Buildings below the five-minute threshold are skipped. Example:
         // 500 free, 300 taken from the tapped building, then 200 from the next eligible one, then
         // the loop stops.
         if (canRecValue > 0)
         {
            var buildingsInfo = player.BuildingDic.Where(building =>
                   building.Value.BuildingResource != null && building.Value.BuildingResource.ResourceType ==
                   buildingInfo.BuildingResource.ResourceType)
               .Where(building => building.Key != buildingInfo.BuildingId).Select(building => building.Value).ToList();

            if (buildingsInfo.Count > 0)
            {
               buildingsInfo.Sort(BuildingsSortByLevel);
               foreach (BuildingInfo eachBuilding in buildingsInfo)
               {
                  if (eachBuilding.BuildingResource.ResourceValue <
                      eachBuilding.BuildingResource.ValuePerHour * 5 / 60)
                  {
                     continue;
                  }

                  var value = CollectOneBuildingResource(player, eachBuilding, canRecValue);
                  totalCollectValue += value;
                  canRecValue -= value;
                  if (canRecValue <= 0)
                  {
                     break;
                  }
               }
            }
         }

         // The whole amount is added to the player in one call after all buildings have been
         // drained.
         player.AddResource(buildingInfo.BuildingResource.ResourceType, totalCollectValue);
      }

      /// <summary>
      /// Comparer that sorts higher levels first; equal levels compare as 0, so their relative
      /// order is not fixed by this method.
      /// </summary>
      private static int BuildingsSortByLevel(BuildingInfo a, BuildingInfo b)
      {
         if (a.Level > b.Level)
         {
         	return -1;
         }
         else if (a.Level < b.Level)
         {
         	return 1;
         }
         else
         {
         	return 0;
         }
      }

      /// <summary>
      /// Takes min(capacity, stored) and subtracts it directly from the building's own
      /// BuildingResource object, not from a new BuildingInfo. It then posts a refresh event and an
      /// amount event. For example, a capacity of 200 against 350 stored takes 200 and leaves 150.
      /// </summary>
      private static int CollectOneBuildingResource(PlayerData player, BuildingInfo buildingInfo, int canRecValue)
      {
         var buildingResource = buildingInfo.BuildingResource;
         var value = Math.Min(canRecValue, buildingResource.ResourceValue);

         buildingResource.ResourceValue -= value;

         FunUtil.SafePostEvent(EventHelper.BuildingResourceRecAction, buildingInfo);
         FunUtil.SafePostEvent(EventHelper.BuildingResourceRecNumAction, buildingInfo.BuildingId, value);
         return value;
      }

      #endregion
   }
}
