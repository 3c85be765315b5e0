/*
 * Connects the local player model to the game server for buildings, areas, armies, the hospital,
 * hero weapons and troops, activities and marches. Most player actions take one path. They read
 * the server time and wrap a protobuf message in a sync event stamped with that time. The event
 * must pass IsEventValid against PlayerModel.PlayerData, is handed to PlayerState.UpdateState, and
 * only then is sent, either as a Notify with no reply or as a Request whose callback parses the
 * reply into PlayerData. Most incoming pushes are routed to PlayerData handlers by On
 * registrations made from InitByPlayerInfo, which RegisterEvents attaches to the player-info
 * action. Nearly all members are static and share PlayerData and the client singleton.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.Model.Mail;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Com.Albetro.Cod.Protocol;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.NetManager
{
    /// <summary>
    /// A singleton whose work is done through static members; the only field is static, so the
    /// instance carries no state of its own and callers use the static methods directly.
    /// </summary>
    public class PlayerNetManager : NoObjSingleton<PlayerNetManager>
    {
        /// <summary>
        /// Set by ReqTreatSoldier to the instant flag of the last treatment request that passed
        /// validation; being static, the value is shared across every call.
        /// </summary>
        private static bool _isInstantFinish = false;

        public PlayerNetManager()
        {
        }

        /// <summary>
        /// Subscribes to gift-money activity pushes. Each push is parsed and stored in PlayerData
        /// before any listener runs, so listeners read the new data. The cache-change event fires
        /// only when the push's Type is 1. The general change event fires for every push and
        /// receives the activity object.
        /// </summary>
        private static void RegistActivityMsg()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.ResGiftMoneyActivity,
                (byte[] data) =>
                {
                    ResGiftMoneyActivity result = ResGiftMoneyActivity.Parser.ParseFrom(data);
                    GiftMoneyActivity activityInfo = result.Activities;
                    PlayerModel.PlayerData.SetGiftMoneyActivity(activityInfo);
                    if (result.Type == 1 && EventHelper.OnChangeActivityCache != null)
                    {
                        EventHelper.OnChangeActivityCache((int)CmdWrapper.Types.CmdType.ResGiftMoneyActivity);
                    }

                    if (EventHelper.OnHandleChangeActivity != null)
                    {
                        EventHelper.OnHandleChangeActivity((int)CmdWrapper.Types.CmdType.ResGiftMoneyActivity, activityInfo);
                    }
                });
        }

        /// <param name="activityType">注册活动类型</param>
        /// <typeparam name="TReq">请求类型</typeparam>
        /// <typeparam name="TActivity">返回活动类型</typeparam>
        public static void GetActivityInfo<TReq, TActivity>(CmdWrapper.Types.CmdType cmd, EmActivityType activityType, TReq req, Action<CmdWrapper.Types.CmdType, TActivity> callBackFromData, Action<CmdWrapper.Types.CmdType, byte[]> callBackFromByte)
            where TReq : IMessage where TActivity : class, IMessage
        {
            // This is a cache-first lookup. When PlayerData already holds an activity for
            // activityType, the data callback gets the stored object and no request is sent.
            // Otherwise the request goes out and the raw reply bytes are passed unparsed to
            // callBackFromByte. Parsing and storing the result are left to that callback, because
            // nothing here writes the reply into PlayerData.
            if (PlayerModel.PlayerData.GetActivityDataById<TActivity>(activityType) != null)
            {
                if (callBackFromData != null)
                {
                    callBackFromData(cmd, PlayerModel.PlayerData.GetActivityDataById<TActivity>(cmd));
                }
                return;
            }
            NoObjSingleton<PomeloClient>.Instance.Request(cmd, req, (obj) =>
            {
                if (callBackFromByte != null)
                {
                    callBackFromByte(cmd, obj);
                }
            });
        }
        /// <summary>
        /// Gift-money version of the lookup above; unlike the generic one, it parses and caches the
        /// reply itself.
        /// </summary>
        public static void GetActivityInfo(Action<GiftMoneyActivity> callBack)
        {
            var activity = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney);
            if (activity != null)
            {
                if (callBack != null)
                {
                    callBack(PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney));
                }
                return;
            }

            // Cache miss: the activity is requested and stored with SetGiftMoneyActivity, so the
            // next call is answered from the cache, and then the callback runs. If the reply has
            // no Activities, nothing is stored and callBack is not invoked at all, so callers
            // cannot count on being called back.
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqGiftMoneyActivity, new ReqGiftMoneyActivity { }, (obj) =>
            {
                ResGiftMoneyActivity res = ResGiftMoneyActivity.Parser.ParseFrom(obj);
                var activityInfo = res.Activities;
                if (activityInfo != null)
                {
                    PlayerModel.PlayerData.SetGiftMoneyActivity(activityInfo);
                    if (callBack != null)
                    {
                        callBack(activityInfo);
                    }
                }
            });
        }
        /// <summary>
        /// Area list pushes and unlocking-progress pushes go straight to PlayerData handlers, which
        /// receive the raw message bytes.
        /// </summary>
        private static void RegistAreaMsg()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushAreaList, PlayerModel.PlayerData.InitAreaInfo);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushUnlockingAreaInfo, PlayerModel.PlayerData.OnAreaUnlockingInfoUpdate);
        }

        /// <summary>
        /// Unlocks an area. The event carries the area id, the instant flag and the current server
        /// time. If IsEventValid rejects it, nothing changes locally and nothing is sent. On
        /// success the local state update happens before the Notify, and Notify takes no callback,
        /// so no server reply is awaited here.
        /// </summary>
        public static void NotifyUnlockArea(int areaId, bool isInstant)
        {
            // Every timestamp in this file comes from Utility.GetServerTime rather than the device
            // clock, so events and replies share one time base.
            long serverTime = Utility.GetServerTime();
            AreaUnlockSyncEventData areaUnlockSyncEvent = new AreaUnlockSyncEventData
            {
                NotifyUnlockArea = new NotifyUnlockArea
                {
                    AreaId = areaId,
                    IsInstantUnlock = isInstant
                },
                UpdateTime = serverTime
            };
            // Validation runs on the fully built event, which holds the same message object that
            // is sent below, so it checks exactly what the server will receive.
            if (!areaUnlockSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, areaUnlockSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyUnlockArea, areaUnlockSyncEvent.NotifyUnlockArea);
        }

        /// <summary>
        /// Speeds up an area unlock, paying with costType; itemUid and itemNum travel in the
        /// message as ItemId and Num. It uses the same validate, update and notify order as
        /// NotifyUnlockArea.
        /// </summary>
        public static void NotifyUnlockingAreaSpeedUp(int areaId, NotifyUnlockAreaSpeedup.Types.CostType costType, long itemUid, int itemNum)
        {
            long serverTime = Utility.GetServerTime();
            AreaUnlockSpeedUpSyncEventData areaUnlockSpeedUpSyncEvent = new AreaUnlockSpeedUpSyncEventData
            {
                NotifyUnlockAreaSpeedup = new NotifyUnlockAreaSpeedup
                {
                    UnlockAreaId = areaId,
                    CostType = costType,
                    ItemId = itemUid,
                    Num = itemNum
                },
                UpdateTime = serverTime
            };
            if (!areaUnlockSpeedUpSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, areaUnlockSpeedUpSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyUnlockAreaSpeedup, areaUnlockSpeedUpSyncEvent.NotifyUnlockAreaSpeedup);
        }

        /// <summary>
        /// Army pushes are handled by PlayerData.OnReceivePushArms.
        /// </summary>
        private static void RegistArmyMsg()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushArms, PlayerModel.PlayerData.OnReceivePushArms);
        }

        /// <summary>
        /// Starts training count soldiers of armyId in the given host building. Unlike the build
        /// and area actions, this is a Request with a reply handler. The server time doubles as
        /// SimulateId, and the reply echoes it back, which lets OnTrainArmsOk match the server's
        /// queue to this request.
        /// </summary>
        public static void RequestTrainArmy(int armyId, int count, Int64 hostBuildingUid, bool isInstantFinish)
        {
            long serverTime = Utility.GetServerTime();
            TrainArmySyncEventData trainArmySyncEvent = new TrainArmySyncEventData()
            {
                ReqTrainArms = new ReqTrainArms()
                {
                    ArmsInfo = new ArmyInfo()
                    {
                        ArmsId = armyId,
                        Count = count
                    },
                    IsInstant = isInstantFinish,
                    HostBuildingUid = hostBuildingUid,
                    SimulateId = serverTime
                },
                UpdateTime = serverTime
            };
            if (!trainArmySyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            // The local update is made before the request goes out; the server's answer arrives
            // later in OnTrainArmsOk.
            PlayerState.UpdateState(PlayerModel.PlayerData, trainArmySyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqTrainArms, trainArmySyncEvent.ReqTrainArms, OnTrainArmsOk);
        }

        /// <summary>
        /// Cancels a training queue by its id. The event is validated, applied locally and sent as
        /// a Notify, with no reply handling.
        /// </summary>
        public static void CancelTrainArmy(Int64 armyQueueId)
        {
            long serverTime = Utility.GetServerTime();
            CancelTrainArmySyncEventData cancelTrainArmySyncEvent = new CancelTrainArmySyncEventData()
            {
                NotifyArmsQueueCancel = new NotifyArmsQueueCancel
                {
                    QueueId = armyQueueId
                },
                UpdateTime = serverTime
            };
            if (!cancelTrainArmySyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, cancelTrainArmySyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyArmsQueueCancel, cancelTrainArmySyncEvent.NotifyArmsQueueCancel);
        }

        /// <summary>
        /// Reply to ReqTrainArms: the SimulateId echoed by the server and the server's queue are
        /// handed together to UpdateArmyQueueInfo.
        /// </summary>
        private static void OnTrainArmsOk(byte[] obj)
        {
            ResTrainArms res = ResTrainArms.Parser.ParseFrom(obj);
            PlayerModel.PlayerData.UpdateArmyQueueInfo(res.SimulateId, res.ArmsQueue);
        }

        /// <summary>
        /// Three building pushes are routed to their own PlayerData handlers: a single building's
        /// info, the whole building list, and out-building info.
        /// </summary>
        private static void RegistBuildingMsg()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushBuildingInfo, PlayerModel.PlayerData.OnBuildingInfoUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushBuildingList, PlayerModel.PlayerData.OnBuildingListUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushOutBuildingInfo,
                PlayerModel.PlayerData.OnOutBuildingInfoUpdate);
        }

        /// <summary>
        /// Places a new building of buildingTypeId at tile (x, y) facing direction. The y argument
        /// is stored in the coordinate's Z field, so callers pass the ground-plane row as y. An
        /// invalid event is dropped silently, and nothing is sent.
        /// </summary>
        public static void NotifyBuildingBuild(int buildingTypeId, int x, int y, BuildingDirection direction, bool isInstantFinish)
        {
            long serverTime = Utility.GetServerTime();
            TileCoordinate tc = new TileCoordinate
            {
                X = x,
                Z = y
            };
            BuildingBuildSyncEventData buildingBuildSyncEvent = new BuildingBuildSyncEventData
            {
                NotifyBuildingBuild = new NotifyBuildingBuild
                {
                    TypeId = buildingTypeId,
                    Direction = direction,
                    IsInstantFinish = isInstantFinish,
                    Position = tc
                },
                UpdateTime = serverTime
            };
            if (!buildingBuildSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, buildingBuildSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyBuildingBuild, buildingBuildSyncEvent.NotifyBuildingBuild);
        }

        /// <summary>
        /// Upgrades an existing building. isInstantFinish is part of the message held by the event,
        /// so the validity check and the local update both see it.
        /// </summary>
        public static void NotifyBuildingUpgrade(long buildingId, bool isInstantFinish)
        {
            long serverTime = Utility.GetServerTime();
            BuildingUpgradeSyncEventData buildingUpgradeSyncEvent = new BuildingUpgradeSyncEventData
            {
                NotifyBuildingUpgrade = new NotifyBuildingUpgrade
                {
                    BuildingId = buildingId,
                    IsInstantFinish = isInstantFinish
                },
                UpdateTime = serverTime
            };
            if (!buildingUpgradeSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, buildingUpgradeSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyBuildingUpgrade, buildingUpgradeSyncEvent.NotifyBuildingUpgrade);
        }

        /// <summary>
        /// Moves a building to tile (x, y) with a new direction. As with building placement, y is
        /// stored in Z.
        /// </summary>
        public static void NotifyBuildingMove(long buildingId, int x, int y, BuildingDirection direction)
        {
            long serverTime = Utility.GetServerTime();
            TileCoordinate tc = new TileCoordinate
            {
                X = x,
                Z = y
            };
            BuildingMoveSyncEventData buildingMoveSyncEvent = new BuildingMoveSyncEventData
            {
                NotifyBuildingMove = new NotifyBuildingMove
                {
                    BuildingId = buildingId,
                    Direction = direction,
                    TargetPosition = tc
                },
                UpdateTime = serverTime
            };
            if (!buildingMoveSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, buildingMoveSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyBuildingMove, buildingMoveSyncEvent.NotifyBuildingMove);
        }

        /// <summary>
        /// Places a decoration building at (x, y). The message has the same fields as a move but
        /// its own event type and command.
        /// </summary>
        public static void NotifyDecorationBuildingPlace(long buildingId, int x, int y, BuildingDirection direction)
        {
            long serverTime = Utility.GetServerTime();
            TileCoordinate tc = new TileCoordinate
            {
                X = x,
                Z = y
            };
            BuildingPlaceSyncEventData buildingPlaceSyncEvent = new BuildingPlaceSyncEventData
            {
                NotifyPlaceDecorationBuilding = new NotifyPlaceDecorationBuilding
                {
                    BuildingId = buildingId,
                    Direction = direction,
                    TargetPosition = tc
                },
                UpdateTime = serverTime
            };
            if (!buildingPlaceSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, buildingPlaceSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyPlaceDecorationBuilding, buildingPlaceSyncEvent.NotifyPlaceDecorationBuilding);
        }

        /// <summary>
        /// Picks up a placed decoration building by its id, using the usual validate, update and
        /// notify order.
        /// </summary>
        public static void NotifyDecorationBuildingPickup(long buildingId)
        {
            long serverTime = Utility.GetServerTime();
            BuildingPickupSyncEventData buildingPickupSyncEvent = new BuildingPickupSyncEventData
            {
                NotifyPickUpDecorationBuilding = new NotifyPickUpDecorationBuilding
                {
                    BuildingId = buildingId
                },
                UpdateTime = serverTime
            };
            if (!buildingPickupSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, buildingPickupSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyPickUpDecorationBuilding, buildingPickupSyncEvent.NotifyPickUpDecorationBuilding);
        }

        /// <summary>
        /// Speeds up a building's timer. speedUpCostType picks the cost type, and itemId and num
        /// are sent with it as ItemId and Num.
        /// </summary>
        public static void NotifyBuildingSpeedUp(long buildingId, NotifyBuildingSpeedup.Types.SpeedupCostType speedUpCostType, Int64 itemId, int num)
        {
            long serverTime = Utility.GetServerTime();
            BuildingSpeedupSyncEventData buildingSpeedupSyncEvent = new BuildingSpeedupSyncEventData
            {
                NotifyBuildingSpeedup = new NotifyBuildingSpeedup
                {
                    BuildingId = buildingId,
                    CostType = speedUpCostType,
                    ItemId = itemId,
                    Num = num
                },
                UpdateTime = serverTime
            };
            if (!buildingSpeedupSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, buildingSpeedupSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyBuildingSpeedup, buildingSpeedupSyncEvent.NotifyBuildingSpeedup);
        }

        /// <summary>
        /// Inserts out-building outBuildingUid into slot indexId of building buildingUid.
        /// </summary>
        public static void NotifyOutBuildingInset(Int64 buildingUid, int indexId, Int64 outBuildingUid)
        {
            long serverTime = Utility.GetServerTime();
            OutBuildingInsetSyncEventData outBuildingInsetSyncEvent = new OutBuildingInsetSyncEventData
            {
                NotifyOutBuildingInset = new NotifyOutBuildingInset
                {
                    BuildingId = buildingUid,
                    IndexId = indexId,
                    OutBuildingUid = outBuildingUid
                },
                UpdateTime = serverTime
            };

            if (!outBuildingInsetSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, outBuildingInsetSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>
                .Instance.Notify(CmdWrapper.Types.CmdType.NotifyOutBuildingInset,
                    outBuildingInsetSyncEvent.NotifyOutBuildingInset);
        }
        /// <summary>
        /// Clears slot indexId of building buildingUid; itemUid is sent in the remove message along
        /// with the building and slot.
        /// </summary>
        public static void RemoveOutBuilding(Int64 buildingUid, int indexId, Int64 itemUid)
        {
            long serverTime = Utility.GetServerTime();
            OutBuildingRemoveSyncEventData outBuildingRemoveSyncEvent = new OutBuildingRemoveSyncEventData
            {
                NotifyOutBuildingRemove = new NotifyOutBuildingRemove
                {
                    BuildingId = buildingUid,
                    IndexId = indexId,
                    ItemUid = itemUid
                },
                UpdateTime = serverTime
            };

            if (!outBuildingRemoveSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, outBuildingRemoveSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>
                .Instance.Notify(CmdWrapper.Types.CmdType.NotifyOutBuildingRemove,
                    outBuildingRemoveSyncEvent.NotifyOutBuildingRemove);
        }
        
        /// <summary>
        /// Replaces a slot's content. The message carries both the current item uid and the new
        /// out-building uid for the same building and slot.
        /// </summary>
        public static void ChangeOutBuilding(Int64 buildingUid, int indexId, Int64 itemUid, Int64 newOutBuildingUid)
        {
            long serverTime = Utility.GetServerTime();
            OutBuildingChangeSyncEventData outBuildingChangeSyncEvent = new OutBuildingChangeSyncEventData
            {
                NotifyOutBuildingChange = new NotifyOutBuildingChange
                {
                    BuildingId = buildingUid,
                    IndexId = indexId,
                    ItemUid = itemUid,
                    OutBuildingUid = newOutBuildingUid
                },
                UpdateTime = serverTime
            };

            if (!outBuildingChangeSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, outBuildingChangeSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>
                .Instance.Notify(CmdWrapper.Types.CmdType.NotifyOutBuildingChange,
                    outBuildingChangeSyncEvent.NotifyOutBuildingChange);
        }
        
        /// <summary>
        /// Combines num of the out-building config outBuildingCfgId. Like the other out-building
        /// actions, it is checked, applied locally and then notified.
        /// </summary>
        public static void NotifyOutBuildingMixture(int outBuildingCfgId, int num)
        {
            long serverTime = Utility.GetServerTime();
            OutBuildingMixtureSyncEventData outBuildingMixtureSyncEvent = new OutBuildingMixtureSyncEventData
            {
                NotifyOutBuildingMixture = new NotifyOutBuildingMixture
                {
                    OutBuildingCfgId = outBuildingCfgId,
                    Num = num
                },
                UpdateTime = serverTime
            };

            if (!outBuildingMixtureSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, outBuildingMixtureSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>
                .Instance.Notify(CmdWrapper.Types.CmdType.NotifyOutBuildingMixture,
                    outBuildingMixtureSyncEvent.NotifyOutBuildingMixture);
        }

        /// <summary>
        /// Breaks down num units of the out-building instance outBuildingUid, using the usual
        /// validate, update and notify order.
        /// </summary>
        public static void NotifyOutBuildingBreakdown(long outBuildingUid, int num)
        {
            long serverTime = Utility.GetServerTime();
            OutBuildingBreakdownEventData outBuildingBreakdownSyncEvent = new OutBuildingBreakdownEventData
            {
                NotifyOutBuildingBreakdown = new NotifyOutBuildingBreakdown
                {
                    OutBuildingUid = outBuildingUid,
                    Num = num
                },
                UpdateTime = serverTime
            };

            if (!outBuildingBreakdownSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, outBuildingBreakdownSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>
                .Instance.Notify(CmdWrapper.Types.CmdType.NotifyOutBuildingBreakdown,
                    outBuildingBreakdownSyncEvent.NotifyOutBuildingBreakdown);
        }

        /// <summary>
        /// Collects a building's resources. PlayerData.UpdateResource is called with the same
        /// server time as the event, before the validity check runs. The method returns false when
        /// the event is rejected and nothing is sent. It returns true once the notify has gone out,
        /// so the caller can tell whether the collection happened.
        /// </summary>
        public static bool NotifyBuildingRec(long buildingUid)
        {
            long serverTime = Utility.GetServerTime();
            PlayerModel.PlayerData.UpdateResource(serverTime);
            BuildingResourceCollectSyncEventData ResourceCollectSyncEvent = new BuildingResourceCollectSyncEventData
            {
                NotifyBuildingResourceRec = new NotifyBuildingResourceRec
                {
                    BuildingId = buildingUid
                },
                UpdateTime = serverTime
            };
            if (!ResourceCollectSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return false;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, ResourceCollectSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>
                .Instance.Notify(CmdWrapper.Types.CmdType.NotifyBuildingResourceRec,
                    ResourceCollectSyncEvent.NotifyBuildingResourceRec);

            return true;
        }

        /// <summary>
        /// Wires up the player handlers. It registers the item push handler and appends
        /// InitByPlayerInfo to NetHelper.InitPlayerDataAction, so it runs each time that action is
        /// invoked. It also registers GdsManager's restart handler. Calling this a second time
        /// would append InitByPlayerInfo to the action again.
        /// </summary>
        public static void RegisterEvents()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushUserItems, (byte[] bytes) =>
            {
                PlayerModel.PlayerData.OnItemUpdate(bytes);
            });
            NetHelper.NetHelper.InitPlayerDataAction += InitByPlayerInfo;
            NoObjSingleton<RestartStrategy>.Instance.RegRestartCallback(GdsManager.Instance.OnRestartGame);
        }

        /// <summary>
        /// Handles incoming player info. A non-empty Name in PlayerData marks a later call: the
        /// info is refreshed, the largest mail id is sent, and the method returns without adding
        /// handlers. While Name is still empty, the same two steps run and then the push handlers
        /// below are registered. The Name check keeps later calls from registering them again once
        /// a name is set.
        /// </summary>
        public static void InitByPlayerInfo(ResPlayerInfo info)
        {
            if (!string.IsNullOrEmpty(PlayerModel.PlayerData.Name))
            {
                PlayerModel.PlayerData.RefreshPlayerInfo(info);
                NoObjSingleton<MailManager>.Instance.SendBigestMailId();
                return;
            }
            PlayerModel.PlayerData.RefreshPlayerInfo(info);
            NoObjSingleton<MailManager>.Instance.SendBigestMailId();
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushAttackMonsterLevel,
                PlayerModel.PlayerData.OnMonsterAttackLevelUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushPlayerData,
                PlayerModel.PlayerData.OnPlayerInfoUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushResource,
                PlayerModel.PlayerData.OnResourceUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushHerosMsg,
                PlayerModel.PlayerData.OnHeroUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushGuideInfo, PlayerModel.PlayerData.OnGuideUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushResourceFieldAddOrUpdate,
                PlayerModel.PlayerData.OnResFieldUpdate);

            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushTaskInfo, PlayerModel.PlayerData.OnTaskInfoUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushPlayerTaskActivityInfo, PlayerModel.PlayerData.OnPlayerTaskActivityInfoUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushCommissionInfo,
                PlayerModel.PlayerData.OnCommisionInfoUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushCommissionRelatedInfo,
                PlayerModel.PlayerData.OnCommissionRelatedInfoUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushNameValidate,
                PlayerModel.PlayerData.OnNameCheck);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushPaySuccessResult,
                PlayerModel.PlayerData.OnPaySuccessResultUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushFirstRechargeLoginInfo,
                PlayerModel.PlayerData.OnFirstChargePush);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushCumulateLoginInfo,
                PlayerModel.PlayerData.OnCumulateLoginInfoUpdate);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushShopInfo,
                PlayerModel.PlayerData.SetPlayerShopInfo);
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushShopRefreshInfo,
                ShopRefreshInfo);
            // The feature-specific registrations run on the same first-call path as the handlers
            // above.
            RegistBuildingMsg();
            RegistAreaMsg();
            RegistActivityMsg();
            RegistArmyMsg();
            RegistHospitalMsg();
            RegistWeaponMsg();
        }

        /// <summary>
        /// Shop refresh push. It stores the refresh count, then turns the relative cooldown into an
        /// absolute time by adding the current server time. For example, a RefreshCDTime of 600
        /// received at server time T is stored as T + 600, so later code can compare it directly
        /// with the server clock. Listeners are then told through ShopRefreshInfoChanged.
        /// </summary>
        public static void ShopRefreshInfo(byte[] data)
        {
            UnityEngine.Debug.Log("ShopRefreshInfo");
            PushShopRefreshInfo wRes = PushShopRefreshInfo.Parser.ParseFrom(data);
            PlayerModel.PlayerData.PlayerShopRefreshNum = wRes.RefreshNum;
            PlayerModel.PlayerData.PlayerShopRefreshCDTime = wRes.RefreshCDTime + Utility.GetServerTime();
            FunUtil.SafePostEvent(EventHelper.ShopRefreshInfoChanged);
        }

        /// <summary>
        /// Weapon pushes go to PlayerData.OnWeaponInfoUpdate.
        /// </summary>
        private static void RegistWeaponMsg()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushWeaponInfo, PlayerModel.PlayerData.OnWeaponInfoUpdate);
        }

        /// <summary>
        /// Asks the server to equip weapon weaponId on hero heroId. Local weapon and hero data
        /// change only in the reply handler, never before the reply.
        /// </summary>
        public static void WeaponEquip(long heroId, long weaponId)
        {
            ReqWeaponUp req = new ReqWeaponUp();
            req.HeroId = heroId;
            req.WeaponId = weaponId;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqWeaponUp, req, ReqWeaponUpOK);
        }

        /// <summary>
        /// Equip reply. The hero record from the server is given UpWeaponId as its weapon, and the
        /// equipped weapon is pointed at the hero's KeyId. The weapon found by DownWeaponId, if
        /// any, gets HeroId 0 so it reads as unassigned. The patched hero record is then passed to
        /// UpdateHeroData.
        /// </summary>
        private static void ReqWeaponUpOK(byte[] obj)
        {
            ResWeaponUp res = ResWeaponUp.Parser.ParseFrom(obj);
            res.HeroInfo.WeaponId = res.UpWeaponId;

            var heroWeapon = PlayerModel.PlayerData.GetWeaponInfoByLongId(res.UpWeaponId);
            if (heroWeapon != null)
            {
                heroWeapon.HeroId = res.HeroInfo.KeyId;
            }
            heroWeapon = PlayerModel.PlayerData.GetWeaponInfoByLongId(res.DownWeaponId);
            if (heroWeapon != null)
            {
                heroWeapon.HeroId = 0;
            }
            PlayerModel.PlayerData.UpdateHeroData(res.HeroInfo, true);
        }

        /// <summary>
        /// Asks the server to remove the weapon from hero heroId; local data changes only in
        /// WeaponUnloadOK.
        /// </summary>
        public static void WeaponUnload(long heroId)
        {
            ReqWeaponDown req = new ReqWeaponDown();
            req.HeroId = heroId;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqWeaponDown, req, WeaponUnloadOK);
        }

        /// <summary>
        /// Unequip reply: the removed weapon's HeroId is reset to 0, and the server's hero record
        /// is passed to UpdateHeroData.
        /// </summary>
        private static void WeaponUnloadOK(byte[] obj)
        {
            ResWeaponDown res = ResWeaponDown.Parser.ParseFrom(obj);
            var heroWeapon = PlayerModel.PlayerData.GetWeaponInfoByLongId(res.DownWeaponId);
            if (heroWeapon != null)
            {
                heroWeapon.HeroId = 0;
            }
            PlayerModel.PlayerData.UpdateHeroData(res.HeroInfo, true);
        }

        /// <summary>
        /// Fills a hero's troops with the army type it already carries, up to its rank's capacity.
        /// It returns false and sends nothing when the pool has no entry or no soldiers of that
        /// type, when either config row is missing, or when the hero is already at capacity.
        /// Capacity is Troops / PopulationCost in integer division. With Troops 1000 and cost 4 the
        /// capacity is 250: a hero holding 200 with 30 in the pool gets min(250, 230) = 230, and
        /// with 100 in the pool gets 250.
        /// </summary>
        public static bool SaveSoldierForFull(ProtoHero ph)
        {
            if (!PlayerModel.PlayerData.ArmyDic.ContainsKey(ph.ArmsId))
            {
                return false;
            }

            ArmyInfo armyInfo = PlayerModel.PlayerData.ArmyDic[ph.ArmsId];
            if (armyInfo == null)
            {
                return false;
            }

            if (armyInfo.Count <= 0)
            {
                return false;
            }

            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(ph.ArmsId);
            if (armsData == null)
            {
                return false;
            }

            Rank rankData = GdsManager.Instance.GetGds<GdsRank>().GetItemById(ph.Rank);
            if (rankData == null)
            {
                return false;
            }

            int maxCount = rankData.Troops / armsData.PopulationCost;
            if (maxCount == ph.ArmsNum)
            {
                return false;
            }

            // The hero's current soldiers count toward the total because SaveSoldier returns them
            // to the pool before taking count out of it.
            int count = ph.ArmsNum + armyInfo.Count;
            int soldierCount = Math.Min(maxCount, count);
            SaveSoldier(ph.KeyId, armyInfo.ArmsId, soldierCount);
            return true;

        }

        /// <summary>
        /// Deploys as many soldiers of armytypeid as the hero's rank allows. If the hero already
        /// carries that type, its current soldiers are added to the pool count before the cap.
        /// Otherwise only the pool counts, because the old type's soldiers go back to their own
        /// pool. With capacity 200 and 180 in the pool, a hero holding 50 of the same type gets
        /// min(200, 230) = 200, and a hero of another type gets 180. Without a pool entry for
        /// armytypeid, the hero is deployed with 0.
        /// </summary>
        public static void SaveSoldier(Int64 heroid, int armytypeid)
        {
            // This overload does no null checks on the hero or the config row, unlike
            // SaveSoldierForFull; a missing rank row allows no troops.
            ProtoHero hero = PlayerModel.PlayerData.GetHeroDataByKeyId(heroid);
            int count = 0;
            if (PlayerModel.PlayerData.ArmyDic.ContainsKey(armytypeid))
            {
                ArmyInfo info = PlayerModel.PlayerData.ArmyDic[armytypeid];
                ArmsData data = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armytypeid);
                Rank rank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(hero.Rank);
                int maxnum = rank == null ? 0 : rank.Troops / data.PopulationCost;
                int total = 0;
                if (hero.ArmsId == armytypeid)
                {
                    total = hero.ArmsNum + info.Count;
                }
                else
                {
                    total = info.Count;
                }
                count = Math.Min(maxnum, total);
                SaveSoldier(hero.KeyId, armytypeid, count);
            }
            else
            {
                SaveSoldier(heroid, armytypeid, 0);
            }
        }

        /// <summary>
        /// Sets the hero to count soldiers of armytypeid, adjusting pool counts locally before
        /// sending ReqArmsDeploy. For the same type, the pool gains the hero's old count and loses
        /// the new one: pool 30, hero 200 and count 230 leave the pool at 0. When the hero's
        /// current type has no pool entry, a zero entry is created and registered first so the
        /// returned soldiers have a place. Callers are expected to keep count within what the pool
        /// plus the hero can supply.
        /// </summary>
        public static void SaveSoldier(Int64 heroid, int armytypeid, int count)
        {
            ProtoHero hero = PlayerModel.PlayerData.GetHeroDataByKeyId(heroid);
            ArmyInfo haveInfo;
            if (PlayerModel.PlayerData.ArmyDic.ContainsKey(hero.ArmsId))
            {
                haveInfo = PlayerModel.PlayerData.ArmyDic[hero.ArmsId];
            }
            else
            {
                haveInfo = new ArmyInfo();
                haveInfo.ArmsId = hero.ArmsId;
                haveInfo.Count = 0;
                PlayerModel.PlayerData.UpdateArmyInfo(haveInfo);
            }
            if (haveInfo != null)
            {
                if (hero.ArmsId == armytypeid)
                {
                    haveInfo.Count = haveInfo.Count + hero.ArmsNum - count;
                }
                else
                {
                    // With a different type, the hero's old soldiers go back to the old type's
                    // pool entry, and count is taken from the pool of armytypeid.
                    haveInfo.Count = haveInfo.Count + hero.ArmsNum;
                    if (PlayerModel.PlayerData.ArmyDic.ContainsKey(armytypeid))
                    {
                        ArmyInfo newInfo = PlayerModel.PlayerData.ArmyDic[armytypeid];
                        newInfo.Count = newInfo.Count - count;
                    }
                }
            }
            // The hero record is changed locally as well; SaveBack later writes the server's army
            // and hero data over these local values.
            hero.ArmsId = armytypeid;
            hero.ArmsNum = count;

            ReqArmsDeploy req = new ReqArmsDeploy();
            req.ArmyId = armytypeid;
            req.HeroId = heroid;
            req.Num = count;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqArmsDeploy, req, SaveBack);
        }

        /// <summary>
        /// Deploy reply: the server's army info and hero list are written back through
        /// UpdateArmyInfo and UpdateHeroData, reconciling the counts SaveSoldier set locally.
        /// </summary>
        public static void SaveBack(byte[] obj)
        {
            ResArmsDeploy res = ResArmsDeploy.Parser.ParseFrom(obj);
            PlayerModel.PlayerData.UpdateArmyInfo(res.ArmsInfo);
            PlayerModel.PlayerData.UpdateHeroData(res.Heros);
        }

        /// <summary>
        /// Requests that hero heroid learn talent talentid. The hero is updated only from the reply
        /// in StudyBack.
        /// </summary>
        public static void StuduPotential(Int64 heroid, int talentid)
        {
            ReqHeroTalentLearn req = new ReqHeroTalentLearn();
            req.HeroId = heroid;
            req.TalentConfigId = talentid;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqHeroTalentLearn, req, StudyBack);
        }

        private static void StudyBack(byte[] obj)
        {
            ResHeroTalentLearn response = ResHeroTalentLearn.Parser.ParseFrom(obj);
            PlayerModel.PlayerData.UpdateHeroData(response.Hero);
        }

        /// <summary>
        /// Hospital pushes are parsed in OnRecvHospitalSoldier.
        /// </summary>
        private static void RegistHospitalMsg()
        {
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushHospital, OnRecvHospitalSoldier);
        }

        /// <summary>
        /// Stores the hospital snapshot from a push. The same SetHospitalData also receives the
        /// cure-apply reply in DoResCureSoldierApply.
        /// </summary>
        private static void OnRecvHospitalSoldier(byte[] obj)
        {
            PushHospital push = PushHospital.Parser.ParseFrom(obj);
            if (push == null)
            {
                return;
            }
            PlayerModel.PlayerData.SetHospitalData(push);
        }
        
        /// <summary>
        /// Starts healing wounded soldiers, where group maps army type to count and entries of 0 or
        /// below are skipped. Each kept entry gets SimulateId = serverTime plus a counter that
        /// advances only for kept entries, so ids within one request are distinct. For {101:5,
        /// 102:0, 103:3} at time T, in that enumeration order, 101 gets T and 103 gets T+1. gold
        /// and mapResUse live only in the sync event, for validation and the local update; the
        /// request sent holds just the apply list and the instant flag.
        /// </summary>
        public static void ReqTreatSoldier(Dictionary<int, int> group, 
            long gold, 
            bool isResEnough, 
            Dictionary<ResourceType, long> mapResUse, 
            bool isInstantFinish
            )
        {
            long serverTime = Utility.GetServerTime();

            RepeatedField<ReqCureSoldierApply.Types.CureApply> applyInfoList = new RepeatedField<ReqCureSoldierApply.Types.CureApply>();
            int addi = 0;
            foreach (var item in group)
            {
                if (item.Value <= 0)
                {
                    continue;
                }

                applyInfoList.Add(new ReqCureSoldierApply.Types.CureApply
                {
                    ArmyInfos = new ArmyInfo
                    {
                        ArmsId = item.Key,
                        Count = item.Value
                    },
                    SimulateId = serverTime + addi
                });

                addi++;
            }

            TreatSoldierSyncEventData treatSolderSyncEvent = new TreatSoldierSyncEventData
            {
                ReqTreatSoldier = new ReqCureSoldierApply
                {
                    IsInstant = isInstantFinish,
                },
                NumGoldConsume = gold,
                MapResWillUse = mapResUse,
                UpdateTime = serverTime
            };
            // The list is added after construction because a protobuf repeated field such as
            // ApplyInfo has no setter and cannot be assigned in an object initializer.
            treatSolderSyncEvent.ReqTreatSoldier.ApplyInfo.Add(applyInfoList);

            if (!treatSolderSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, treatSolderSyncEvent, serverTime);
            _isInstantFinish = isInstantFinish;
            NoObjSingleton<PomeloClient>.Instance.Request(
                CmdWrapper.Types.CmdType.ReqCureSoldierApply, 
                treatSolderSyncEvent.ReqTreatSoldier, 
                DoResCureSoldierApply);
        }

        /// <summary>
        /// The cure reply goes to the same SetHospitalData used for hospital pushes.
        /// </summary>
        private static void DoResCureSoldierApply(byte[] obj)
        {
            ResCureSoldierApply res = ResCureSoldierApply.Parser.ParseFrom(obj);
            if (res == null)
            {
                return;
            }
            PlayerModel.PlayerData.SetHospitalData(res);
        }

        /// <summary>
        /// Dismisses count wounded soldiers of armyId. The event is validated against PlayerData,
        /// applied locally and then sent as a request; OnDimissedSoldier passes the server's army
        /// info to DoDimissedSoldier.
        /// </summary>
        public static void ReqDimissedSoldier(int armyId, int count)
        {
            long serverTime = Utility.GetServerTime();
            DimissedSoldierSyncEventData treatSolderSyncEvent = new DimissedSoldierSyncEventData
            {
                ReqDimissedSoldier = new ReqWoundedSoldierDimissed
                {
                    ArmyInfo = new ArmyInfo
                    {
                        ArmsId = armyId,
                        Count = count
                    }
                },
                UpdateTime = serverTime
            };
            if (!treatSolderSyncEvent.IsEventValid(PlayerModel.PlayerData))
            {
                return;
            }
            PlayerState.UpdateState(PlayerModel.PlayerData, treatSolderSyncEvent, serverTime);
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqWoundedSoldierDimissed, treatSolderSyncEvent.ReqDimissedSoldier, OnDimissedSoldier);
        }

        private static void OnDimissedSoldier(byte[] obj)
        {
            ResWoundedSoldierDimissed res = ResWoundedSoldierDimissed.Parser.ParseFrom(obj);
            if (res == null)
            {
                return;
            }
            PlayerModel.PlayerData.DoDimissedSoldier(res.ArmyInfo);
        }

		
        /// <summary>
        /// Calls a march back. The check is written as a positive branch here, but an invalid event
        /// still sends nothing and changes nothing. The request passes null as the success
        /// callback, so no reply is processed here, and RequestNetManager.OnCallError is given as
        /// the error handler.
        /// </summary>
        public static void ReturnMarch(long marchId)
        {
            long serverTime = Utility.GetServerTime();
            WorldMarchReturnSyncEventData syncData = new WorldMarchReturnSyncEventData()
            {
                MarchId = marchId,
                UpdateTime = serverTime
            };
            if (syncData.IsEventValid(PlayerModel.PlayerData))
            {
                PlayerState.UpdateState(PlayerModel.PlayerData, syncData, serverTime);
				
                ReqMarchCollectBack req = new ReqMarchCollectBack {
                    MarchId = marchId
                };
                NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqMarchCollectBack
                    , req, null, RequestNetManager.OnCallError);
            }
        }
    }
}
