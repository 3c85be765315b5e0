/*
 * Builds and applies queue speed-up actions. GetUserAction handles only the ArmsBuild and
 * CureSolider queue types. It takes the first queue in Training status, works out the seconds
 * left, and pays with owned speed items of the matching type, or with gold when no item is held
 * and the player has enough. DirectUpdate rebuilds NotifySpeedQueue from the flat fields, hands it
 * to the manager for the queue type, then posts item and queue change events.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using System;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class SpeedQueueSyncEventData : UserActionSyncEventData
    {
        /// <summary>
        /// These fields are a flat copy of NotifySpeedQueue; DirectUpdate copies every field into
        /// the message, and QType is also cast to QueueType to pick the handler.
        /// </summary>
        public Int64 QueueId;
        public Int32 QType;
        public Int64 ItemId;
        public Int32 IsUseCurrency;
        public Int32 ResType;
        public Int32 Num;
        public Int32 IsFree;

        public SpeedQueueSyncEventData()
            : base()
        { }

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            // QType is stored as an int and cast to QueueType; types other than the two handled
            // here fall through to null.
            QueueType qType = (QueueType)QType;
            if (qType == QueueType.ArmsBuild)
            {
                // Fetched once before the loop; a null item sends every queue down the gold path.
                ProtoItem protoItem = playerData.GetPropSpeedItemByType(SpeedType.TrainSoldier);
                foreach (System.Collections.Generic.KeyValuePair<long, ArmyQueue> pair in playerData.ArmyQueueDic)
                {
                    // Only Training queues qualify. The item path always returns on the first one;
                    // the gold path returns only when the cost is affordable, and otherwise the
                    // next Training queue is tried.
                    if (pair.Value.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
                    {
                        // The millisecond difference is cast to Int32 before dividing by 1000, and
                        // the division truncates: 90500 ms left gives 90 s.
                        Int64 overTime = (Int32)(pair.Value.EndTime - playerData.UpdateTime) / 1000;
                        NotifySpeedQueue action = new NotifySpeedQueue()
                        {
                            QueueId = pair.Value.Id,
                            QueueType = 2
                        };
                        if (protoItem != null)
                        {
                            UFramework.Item itemCfg = GdsManager.Instance.GetGds<Assets.CustomAssets.Scripts.Model.Gds.GdsItem>().GetItemById(protoItem.ItemId);
                            // The number of items needed rounds up: 250 s with Param3 of 60 gives
                            // 4 plus a remainder, so 5; Math.Min then caps it at the items owned,
                            // for example 3.
                            Int32 num = (Int32)overTime / itemCfg.Param3;
                            if (overTime % itemCfg.Param3 != 0)
                                num++;

                            action.IsUseCurrency = 0;
                            // ItemId carries the owned item's Id, while the config lookup above
                            // uses its ItemId.
                            action.ItemId = protoItem.Id;
                            action.Num = Math.Min(protoItem.Count, num);
                            CmdWrapper cmd1 = new CmdWrapper()
                            {
                                CmdType = CmdWrapper.Types.CmdType.NotifySpeedQueue,
                                CmdData = action.ToByteString()
                            };
                            System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                            System.Console.WriteLine(action);
                            return cmd1;
                        }
                        else
                        {
                            // overTime is already in seconds, and it is passed as is for
                            // conversion to gold.
                            int gold = playerData.TimeExchangeToGold(SpeedType.TrainSoldier, (int)overTime);
                            if (playerData.Gold >= gold)
                            {
                                // IsUseCurrency 1 switches Num from an item count to the gold
                                // amount charged.
                                action.IsUseCurrency = 1;
                                action.Num = gold;
                                CmdWrapper cmd1 = new CmdWrapper()
                                {
                                    CmdType = CmdWrapper.Types.CmdType.NotifySpeedQueue,
                                    CmdData = action.ToByteString()
                                };
                                System.Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                                System.Console.WriteLine(action);
                                return cmd1;
                            }
                        }
                    }
                }
            }
            else if (qType == QueueType.CureSolider)
            {
                // Mirrors the ArmsBuild branch over MapHospitalTreatQue with the WoundedSoldier
                // speed type, except that it writes nothing to the console.
                ProtoItem protoItem = playerData.GetPropSpeedItemByType(SpeedType.WoundedSoldier);
                foreach (System.Collections.Generic.KeyValuePair<long, ArmyQueue> pair in playerData.MapHospitalTreatQue)
                {
                    if (pair.Value.Status == ArmyQueue.Types.ArmyQueueStatus.Training)
                    {
                        Int64 overTime = (Int32)(pair.Value.EndTime - playerData.UpdateTime) / 1000;
                        NotifySpeedQueue action = new NotifySpeedQueue()
                        {
                            QueueId = pair.Value.Id,
                            QueueType = 5
                        };
                        if (protoItem != null)
                        {
                            UFramework.Item itemCfg = GdsManager.Instance.GetGds<Assets.CustomAssets.Scripts.Model.Gds.GdsItem>().GetItemById(protoItem.ItemId);
                            Int32 num = (Int32)overTime / itemCfg.Param3;
                            if (overTime % itemCfg.Param3 != 0)
                                num++;

                            action.IsUseCurrency = 0;
                            action.ItemId = protoItem.Id;
                            action.Num = Math.Min(protoItem.Count, num);
                            CmdWrapper cmd1 = new CmdWrapper()
                            {
                                CmdType = CmdWrapper.Types.CmdType.NotifySpeedQueue,
                                CmdData = action.ToByteString()
                            };
                            return cmd1;
                        }
                        else
                        {
                            int gold = playerData.TimeExchangeToGold(SpeedType.WoundedSoldier, (int)overTime);
                            if (playerData.Gold >= gold)
                            {
                                action.IsUseCurrency = 1;
                                action.Num = gold;
                                CmdWrapper cmd1 = new CmdWrapper()
                                {
                                    CmdType = CmdWrapper.Types.CmdType.NotifySpeedQueue,
                                    CmdData = action.ToByteString()
                                };
                                return cmd1;
                            }
                        }
                    }
                }
            }

            // Reached for other queue types, when no queue is in Training, or when gold falls
            // short for every candidate.
            return null;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // The manager calls take the protobuf message, so the fields are reassembled into one
            // here.
            NotifySpeedQueue data1 = new NotifySpeedQueue()
            {
                QueueId = this.QueueId,
                QueueType = this.QType,
                ItemId = this.ItemId,
                IsUseCurrency = this.IsUseCurrency,
                ResType = this.ResType,
                Num = this.Num,
                IsFree = this.IsFree
            };

            QueueType qType = (QueueType)QType;
            // March, ArmsBuild and CureSolider each go to their own manager; Build and any other
            // value change no state.
            switch (qType)
            {
                case QueueType.March:
                    MarchSyncManager.SpeedQueue(playerData, data1);
                    break;
                case QueueType.Build:

                    break;
                case QueueType.ArmsBuild:
                    ArmyManager.SpeedQueue(playerData, data1);
                    break;
                case QueueType.CureSolider:
                    HospitalManager.SpeedQueue(playerData, data1);
                    break;
            }
            // Both events are posted whichever branch ran, including branches that changed
            // nothing.
            FunUtil.SafePostEvent(EventHelper.ItemUpdate);
            FunUtil.SafePostEvent(EventHelper.OnQueueInfoChanged);
        }
    }
}
