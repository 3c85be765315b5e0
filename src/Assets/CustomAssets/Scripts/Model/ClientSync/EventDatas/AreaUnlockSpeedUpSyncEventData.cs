/*
 * Sync event that generates, validates and applies a speed-up of an area unlock in progress.
 * GetUserAction builds a NotifyUnlockAreaSpeedup command for the first unlocking area that still
 * has time left and can be paid for. IsEventValid asks AreaManager to check the
 * NotifyUnlockAreaSpeedup field, and DirectUpdate hands that same field to AreaManager to apply.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class AreaUnlockSpeedUpSyncEventData : UserActionSyncEventData
    {
        public NotifyUnlockAreaSpeedup NotifyUnlockAreaSpeedup;

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
            {
                return false;
            }

            if (AreaManager.CheckUnlockingAreaSpeedUp(playerData, NotifyUnlockAreaSpeedup) !=
                ErrorCodeConst.Ok)
            {
                return false;
            }

            return true;
        }

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            if (playerData.UnlockingAreaDic.Count > 0)
            {
                // The speed item is looked up once, so every area is priced with the same item
                // when one exists.
                ProtoItem protoItem = playerData.GetPropSpeedItemByType(SpeedType.Building);
                foreach (var pair in playerData.UnlockingAreaDic)
                {
                    // The cast applies to the time difference before the division by 1000, so less
                    // than 1000 units remaining truncates to 0 and the area is skipped.
                    var timeRemained = (int) (pair.Value.EndTime - playerData.UpdateTime) / 1000;
                    if (timeRemained <= 0)
                    {
                        continue;
                    }

                    NotifyUnlockAreaSpeedup notifyUnlockAreaSpeedup = new NotifyUnlockAreaSpeedup()
                    {
                        UnlockAreaId = pair.Key,
                    };
                    if (protoItem != null)
                    {
                        UFramework.Item item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(protoItem.ItemId);
                        // Ceiling division of remaining time by the item's Param3: e.g. 250 with
                        // Param3 60 gives 4, the remainder of 10 raises it to 5, and Num is then
                        // capped by how many the player holds.
                        int timeToCost = (int) (timeRemained / item.Param3);
                        if (timeRemained % item.Param3 != 0)
                        {
                            timeToCost++;
                        }

                        notifyUnlockAreaSpeedup.CostType = NotifyUnlockAreaSpeedup.Types.CostType.TypeItem;
                        notifyUnlockAreaSpeedup.ItemId = protoItem.Id;
                        notifyUnlockAreaSpeedup.Num = Math.Min(protoItem.Count, timeToCost);
                    }
                    else
                    {
                        // Gold path: if the player cannot afford the converted cost, this area is
                        // skipped and the next one is tried.
                        int cost = playerData.TimeExchangeToGold(SpeedType.Building, timeRemained);
                        if (playerData.Gold >= cost)
                        {
                            notifyUnlockAreaSpeedup.Num = cost;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    CmdWrapper cmdWrapper = new CmdWrapper()
                    {
                        CmdType = CmdWrapper.Types.CmdType.NotifyUnlockAreaSpeedup,
                        CmdData = notifyUnlockAreaSpeedup.ToByteString(),
                    };

                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(notifyUnlockAreaSpeedup);
                    // Only the first qualifying area produces a command; null means none
                    // qualified.
                    return cmdWrapper;
                }
            }

            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            AreaManager.SpeedUpUnlockingArea(playerData, NotifyUnlockAreaSpeedup);
        }
    }
}
