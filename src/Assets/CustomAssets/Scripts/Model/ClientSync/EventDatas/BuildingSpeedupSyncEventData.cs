/*
 * Picks and applies a speed-up for a building that is upgrading. GetUserAction scans the upgrading
 * buildings and returns a NotifyBuildingSpeedup command for the first one it can speed up, with a
 * free, item or currency cost. IsEventValid runs the base check and then BuildingManager's check,
 * and DirectUpdate applies the notify and posts an event.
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
    public class BuildingSpeedupSyncEventData : UserActionSyncEventData
    {
        public NotifyBuildingSpeedup NotifyBuildingSpeedup;
        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData)) return false;

            var result = BuildingManager.CheckSpeedupBuildingConditions(playerData, NotifyBuildingSpeedup);
            if (result != CmdWrapper.Types.ResultCode.Success) return false;

            return true;
        }

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            var buildingList = playerData.UpgradingBuildingInfoList;
            if (buildingList.Count > 0)
            {
                // The speed item is looked up once, before the loop, so every building in the list
                // sees the same item stack and count.
                var itemRes = playerData.GetPropSpeedItemByType(SpeedType.Building);
                foreach (var building in buildingList)
                {
                    // The time difference is truncated and then divided by 1000, so a difference
                    // of 125500 gives 125; buildings with nothing left are skipped.
                    var leftTime = (int) (building.EndTime - playerData.UpdateTime) / 1000;
                    if (leftTime <= 0) continue;
                    var notify = new NotifyBuildingSpeedup()
                    {
                        BuildingId = building.BuildingId,
                    };

                    // Inside the free window nothing is spent, so the command for this building is
                    // returned at once.
                    if (leftTime <= ClientSyncConsts.Building.BaseFreeTime)
                    {
                        notify.CostType = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeFree;
                        var userAction = new CmdWrapper()
                        {
                            CmdType = CmdWrapper.Types.CmdType.NotifyBuildingSpeedup,
                            CmdData = notify.ToByteString(),
                        };
                        Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                        Console.WriteLine(notify);
                        return userAction;
                    }
                    else
                    {
                        if (itemRes != null)
                        {
                            var itemConfig = GdsManager.Instance.GetGds<GdsItem>().GetItemById(itemRes.ItemId);
                            // Rounds the item count up: with 125 left and Param3 of 60, 125 / 60
                            // gives 2 and the remainder 5 bumps it to 3.
                            var size = (int) (leftTime / itemConfig.Param3);
                            if (leftTime % itemConfig.Param3 != 0) size++;
                            notify.CostType = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeItem;
                            notify.ItemId = itemRes.Id;
                            // The request never asks for more items than the stack holds; with 2
                            // in stock it carries 2 even though 3 were needed.
                            notify.Num = Math.Min(itemRes.Count, size);
                            var userAction = new CmdWrapper()
                            {
                                CmdType = CmdWrapper.Types.CmdType.NotifyBuildingSpeedup,
                                CmdData = notify.ToByteString(),
                            };
                            Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                            Console.WriteLine(notify);
                            return userAction;
                        }
                        else
                        {
                            notify.CostType = NotifyBuildingSpeedup.Types.SpeedupCostType.TypeRechargecurrency;
                            // Only the time beyond the free window is priced; with 125 left and a
                            // free window of 60, 65 is passed in.
                            var gold = playerData.TimeExchangeToGold(SpeedType.Building, (int) (leftTime - ClientSyncConsts.Building.BaseFreeTime));
                            // If the player cannot pay, no command is made for this building and
                            // the loop moves on; null is returned when no building qualifies.
                            if (playerData.Gold >= gold)
                            {
                                notify.Num = gold;
                                var userAction = new CmdWrapper()
                                {
                                    CmdType = CmdWrapper.Types.CmdType.NotifyBuildingSpeedup,
                                    CmdData = notify.ToByteString(),
                                };
                                Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                                Console.WriteLine(notify);
                                return userAction;
                            }
                        }
                    }
                }
            }

            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            BuildingManager.SpeedUpBuilding(playerData, NotifyBuildingSpeedup);
            // The building info is read after SpeedUpBuilding has run, so the event carries the
            // record as it stands after the speed-up.
            FunUtil.SafePostEvent(EventHelper.BuildingSpeedUpAction, playerData.GetBuildingInfoById(NotifyBuildingSpeedup.BuildingId));
        }
    }
}
