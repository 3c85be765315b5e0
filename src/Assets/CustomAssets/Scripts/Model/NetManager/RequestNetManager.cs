/*
 * Client-side entry points for game actions that predict their result locally before the server
 * answers. Most actions build a sync event, check it with IsEventValid against
 * PlayerModel.PlayerData, apply it through PlayerState.UpdateState, and only then send the
 * matching request or notify through the PomeloClient singleton. When the check fails, nothing is
 * sent. Requests that are sent with OnCallError reload player info when they fail. The platform
 * bind calls also edit the bind info map before the reply and undo the edit on an error, and the
 * static Platform field records which bind is still pending.
 */
using System;
using Google.Protobuf.Collections;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.World;
using UnityEngine;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using System.Collections.Generic; 

namespace Assets.CustomAssets.Scripts.Model.NetManager
{
    public class RequestNetManager
    {
        /// <summary>
        /// Platform of the bind request that is waiting for a reply, or Unused once BindCall has
        /// run. PlatformBindErrorCall removes the bind entry for this platform.
        /// </summary>
        public static ReqLogin.Types.PlatformType Platform;
        
        public static float Speed = 2;

        /// <summary>
        /// Id counter shared by StartMarch and SimulateAttackSelfMarch. While it still holds 100,
        /// the next march adds the player id to it, so player 5 gets 105. Later marches count up by
        /// one (106, 107).
        /// </summary>
        public static long SimulateMarchId = 100;

        public static long SimulateBuildingId = 200;

        /// <summary>
        /// 使用道具
        /// </summary>
        /// <param name="id"></param>
        /// <param name="count"></param>
        public static void UseItem(long id, int count)
        {
            var eventTime = Utility.GetServerTime();
            var useItemEvent = new UseItemSyncEventData()
            {
                Id = id,
                Count = count,
                UpdateTime = eventTime
            };

            if (useItemEvent.IsEventValid(PlayerModel.PlayerData))
            {
                PlayerState.UpdateState(PlayerModel.PlayerData, useItemEvent, eventTime);
                var req = new ReqUseItem()
                {
                    Id = id,
                    Count = count,
                };
                NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqUseItem, req, OnResultCall, OnCallError);
               
            }
        }

        /// <summary>
        /// Same local update and request as UseItem, but the replies go to the caller's callbacks.
        /// With the default nulls, neither the OnResultCall log nor the OnCallError reload runs.
        /// </summary>
        public static void UseItemRequest(long id, int count,Action<byte[]> okAction = null, Action<int> errorAction = null)
        {
            var eventTime = Utility.GetServerTime();
            var useItemEvent = new UseItemSyncEventData()
            {
                Id = id,
                Count = count,
                UpdateTime = eventTime
            };

            if (useItemEvent.IsEventValid(PlayerModel.PlayerData))
            {
                PlayerState.UpdateState(PlayerModel.PlayerData, useItemEvent, eventTime);
                var req = new ReqUseItem()
                {
                    Id = id,
                    Count = count,
                };
                NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqUseItem, req, okAction, errorAction);
            }
        }

        /// <summary>
        /// Predicts a march from the player's city to the tile to. The same SimulateMarchId goes
        /// into the local MarchInfo and into ReqMarchStart. Rects must not be null, because the
        /// foreach below iterates it.
        /// </summary>
        public static void StartMarch(TileCoordinate to, MarchAction marchAction, int formationIndex, List<RectInfo> Rects)
        {
            // The id advances before validation, so a march that is rejected still uses up an id.
            if (SimulateMarchId == 100)
                SimulateMarchId += PlayerModel.PlayerData.Id;
            else
                SimulateMarchId++;

            var currentTime = Utility.GetServerTime();
            var marchTime = CODUtil.GetMarchTimeByPoint(new TilePoint(to), PlayerModel.PlayerData.Coord);
            EDebug.Log(" StartMarch marchTime=" + marchTime);
            var point = NoObjSingleton<ViewportData>.Instance.GetPoint(new TilePoint(to));
            long passiveId = 0;
            // A target tile with no point data leaves passiveId at 0.
            if (point != null)
                passiveId = point.HostUUID;

            MarchInfo msg = new MarchInfo();
            msg.MarchId = SimulateMarchId;
            msg.From = PlayerModel.PlayerData.Coord.ToProto();
            msg.To = to;
            msg.ActiveId = PlayerModel.PlayerData.Id;
            msg.ActiveName = PlayerModel.PlayerData.Name;
            msg.PassiveId = passiveId;
            msg.MarchState = MarchState.GoOut;
            msg.MarchAction = marchAction;
            msg.TotalTime = marchTime;
            msg.PassTime = 0;
            msg.UseSpeedItemCount = 0;
            msg.SimulateMarchId = SimulateMarchId;
            msg.StartTime = currentTime;
            // EndTime is the server time plus the march time from GetMarchTimeByPoint, and
            // PassTime 0 marks a march that has just left.
            msg.EndTime = currentTime + marchTime;

            var startMarchEvent = new MarchStartSyncEventData()
            {
                March = msg,
                UpdateTime = currentTime,
            };

            if (startMarchEvent.IsEventValid(PlayerModel.PlayerData))
            {
                PlayerState.UpdateState(PlayerModel.PlayerData, startMarchEvent, currentTime);

                var req = new ReqMarchStart()
                {
                    To = to,
                    MarchAction = marchAction,
                    FormationIndex = formationIndex,
                    SimulateMarchId = SimulateMarchId,
                    From = PlayerModel.PlayerData.Coord.ToProto()
                };
                foreach (var item in Rects)
                {
                    req.RectInfos.Add(item);
                }

                NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqMarchStart, req, OnResultCall, OnCallError);
            }
        }

        /// <summary>
        /// Simulates a march that goes from startPoint to attack the player's own city
        /// </summary>
        /// <param name="startPoint">The point the simulated march starts from</param>
        /// <param name="marchTime">The time it takes for the troops to go from the startPoint to the player's city, in seconds</param>
        /// <param name="passTime">The time has traveled, in seconds.This is generally 0, but if the troops have been out for a while, you can fill in the appropriate time to start the march.</param>
        /// <returns>The simulated march id</returns>
        public static long SimulateAttackSelfMarch(TileCoordinate startPoint, long marchTime, long passTime)
        {
            
            // The inputs are seconds and the march fields are milliseconds. For example, marchTime
            // 30 and passTime 10 become 30000 and 10000, which gives StartTime now-10000 and
            // EndTime now+30000.
            marchTime = 1000 * marchTime;
            passTime= 1000 * passTime;

            var marchAction = MarchAction.Player;
            if (SimulateMarchId == 100)
                SimulateMarchId += PlayerModel.PlayerData.Id;
            else
                SimulateMarchId++;

            var currentTime = Utility.GetServerTime();

            MarchInfo msg = new MarchInfo();
            msg.MarchId = SimulateMarchId;
            msg.From = startPoint;
            msg.To = PlayerModel.PlayerData.Coord.ToProto();
            // The simulated attacker uses the march id as its player id, and the player becomes
            // the passive side.
            msg.ActiveId = SimulateMarchId;
            msg.ActiveName = "test";
            msg.PassiveId = PlayerModel.PlayerData.Id;
            msg.MarchState = MarchState.GoOut;
            msg.MarchAction = marchAction;
            msg.TotalTime = marchTime;
            msg.PassTime = passTime;
            msg.UseSpeedItemCount = 0;
            msg.SimulateMarchId = SimulateMarchId;
            msg.StartTime = currentTime - passTime;
            msg.EndTime = currentTime + marchTime;

            var startMarchEvent = new MarchStartSyncEventData()
            {
                March = msg,
                UpdateTime = currentTime,
            };
            // Only the local model changes and no request is sent. The id is returned even when
            // the event is rejected.
            if (startMarchEvent.IsEventValid(PlayerModel.PlayerData))
            {
                PlayerState.UpdateState(PlayerModel.PlayerData, startMarchEvent, currentTime);
            }

            return SimulateMarchId;
        }

        /// <summary>
        /// Sent with Notify, so there is no reply callback and no OnCallError reload after the
        /// local speed-up has been applied.
        /// </summary>
        public static void SpeedQueue(long queueId, QueueType queueType, long itemId, int num, int isUseCurrency)
        {
            var eventTime = Utility.GetServerTime();
            var speedQueueEvent = new SpeedQueueSyncEventData()
            {
                QueueId = queueId,
                QType = (int)queueType,
                ItemId = itemId,
                IsUseCurrency = isUseCurrency,
                Num = num,
                UpdateTime = eventTime
                
            };
            if (speedQueueEvent.IsEventValid(PlayerModel.PlayerData))
            {
                var msg = new NotifySpeedQueue();
                msg.QueueId = queueId;
                msg.QueueType = (int)queueType;
                msg.ItemId = itemId;
                msg.IsUseCurrency = isUseCurrency;
                msg.Num = num;
                PlayerState.UpdateState(PlayerModel.PlayerData, speedQueueEvent, eventTime);
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifySpeedQueue, msg);
            }
        }

        public static void MarchRecall(long marchQueueId, long itemId,int itemConfigId)
        {
            var eventTime = Utility.GetServerTime();
            // The march for marchQueueId must already be in MarchInfoData.
            var march = PlayerModel.PlayerData.MarchInfoData[marchQueueId];
            var startTime = march.StartTime;
            // Time left on the outward leg, passed as PassTime. For example, with TotalTime 60000
            // and 20000 elapsed since StartTime, the result is 40000.
            var passTime = march.TotalTime - (eventTime - startTime);
            var marchRecallEvent = new MarchRecallSyncEventData()
            {
                UpdateTime = eventTime,
                ItemId = itemId,
                MarchId = marchQueueId,
                PassTime = passTime,
            };
            if (marchRecallEvent.IsEventValid(PlayerModel.PlayerData))
            {
                PlayerState.UpdateState(PlayerModel.PlayerData, marchRecallEvent, eventTime);
            }
            // The notify is sent whether or not the local recall event was valid, so the server
            // receives the recall even when the local model was left unchanged.
            var msg = new NotifyRecallWorldMarch();
            msg.MarchQueueId = marchQueueId;
            msg.ItemConfigId = itemConfigId;
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType.NotifyRecallWorldMarch, msg);
        }
		
        /// <summary>
        /// Writes the bind entry and posts BindInfoChanged before the server answers. Platform
        /// records which entry PlatformBindErrorCall has to take out again if the bind fails.
        /// </summary>
        public static void ReqPlatformBind(ReqLogin.Types.PlatformType platform, string id, string name)
        {
            ReqPlatformBind req = new ReqPlatformBind()
            {
                Platform = platform,
                PlatformUserId = id,
                PlatformUserName = name,
            };
            PlayerModel.PlayerData.bindInfos[(int)platform] = new PlatformBindInfo { PlatformUserId = id, PlatformUserName = name, Platform = platform };
            Utility.SafePostEvent(EventHelper.BindInfoChanged);
            Platform = platform;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqPlatformBind, req, BindCall, PlatformBindErrorCall);
        }

        public static void ReqPlatformUnbind(ReqLogin.Types.PlatformType platform)
        {
            ReqPlatformUnbind req = new ReqPlatformUnbind()
            {
                Platform = platform,
            };
            // The unbind removes the entry right away. Platform is not set here; on an error the
            // removed entry is put back.
            PlatformBindInfo removedInfo;
            bool hadInfo = PlayerModel.PlayerData.bindInfos.TryGetValue((int)platform, out removedInfo);
            PlayerModel.PlayerData.bindInfos.Remove((int)platform);
            Utility.SafePostEvent(EventHelper.BindInfoChanged);
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqPlatformUnbind, req, UnBindCall, errorCode =>
            {
                PlatformBindErrorCall(errorCode);
                if (hadInfo)
                {
                    PlayerModel.PlayerData.bindInfos[(int)platform] = removedInfo;
                    Utility.SafePostEvent(EventHelper.BindInfoChanged);
                }
            });
        }

        /// <summary>
        /// Only platform and id go into the request. CheckPlatformBindCall posts the answer as
        /// ServerPlatformBindInfo.
        /// </summary>
        public static void CheckPlatformBindInfo(ReqLogin.Types.PlatformType platform, string id,string name)
        {
            ReqPlatformBindInfo req = new ReqPlatformBindInfo()
            {
                Platform = platform,
                PlatformUserId = id,
            };
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqPlatformBindInfo, req, CheckPlatformBindCall, PlatformBindErrorCall);
        }

        /// <summary>
        /// No local state is touched and no error callback is passed, so only okAction sees a
        /// reply.
        /// </summary>
        public static void ReqShopBuy(int pos, int num, Action<byte[]> okAction)
        {
            ReqShopBuy req = new ReqShopBuy()
            {
                Position = pos,
                BuyNum = num,
            };
            
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqShopBuy, req, okAction, null);
        }

        static void BindCall(byte[] data)
        {
            EDebug.Log(string.Format("-----------------BindCall"));
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("UI_Message_Text_Binding"));
            // Clearing Platform stops a later error reply from removing this bind entry.
            Platform = ReqLogin.Types.PlatformType.Unused;
            
        }

        static void UnBindCall(byte[] data)
        {
            EDebug.Log(string.Format("-----------------UnBindCall"));
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("UI_Message_Text_Unbinding"));
            
        }

        static void CheckPlatformBindCall(byte[] data)
        {
            EDebug.Log(string.Format("-----------------CheckPlatformBindCall"));
            var result = ResPlatformBindInfo.Parser.ParseFrom(data);
            Utility.SafePostEvent(EventHelper.ServerPlatformBindInfo, result);
        }

        static void PlatformBindErrorCall(int errorCode)
        {
            EDebug.Log(string.Format("-----------------PlatformBindErrorCall errorCode=" + errorCode));

            switch ((CmdWrapper.Types.ResultCode)errorCode)
            {
                case CmdWrapper.Types.ResultCode.ErrPlatformBindThisIdHasBeenBoundToOtherPlayer:
                    break;
                case CmdWrapper.Types.ResultCode.ErrPlatformBindThisPlayerHasBeenBoundToThisId:
                    break;
                case CmdWrapper.Types.ResultCode.ErrPlatformBindThisPlayerHasBeenBoundToOtherId:
                    break;
            }
            // Unused means no bind is pending, so nothing is removed. This also runs for unbind
            // and check errors and acts on whatever Platform still holds from ReqPlatformBind.
            if (Platform != ReqLogin.Types.PlatformType.Unused)
            {
                PlayerModel.PlayerData.bindInfos.Remove((int)Platform);
                Utility.SafePostEvent(EventHelper.BindInfoChanged);
            }
            MessageBoxManager.ShowFloatTip("error code=" + errorCode);
        }

        /// <summary>
        /// Error handler for the predicted actions. It requests the full player info and passes the
        /// answer to RefreshPlayerInfo through OnReqPlayerInfoCall. That refresh request has no
        /// error callback, so a failure there does not lead back into this method.
        /// </summary>
        public static void OnCallError(int errorCode)
        {
            EDebug.Log(string.Format("----------------- OnCallError  errorCode={0}", errorCode));
            var req = new ReqPlayerInfo()
            {
                PlayerId = PlayerModel.PlayerData.Id,
            };
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqPlayerInfo, req, OnReqPlayerInfoCall, null);
        }

        static void OnResultCall(byte[] data)
        {
            EDebug.Log("----------------- OnResultCall ----------------------------");
            var result = ResClientSimulateReq.Parser.ParseFrom(data);
            // A false UseResult returns early. In either case the reply only produces log output.
            if (!result.UseResult)
                return;
            EDebug.Log("OnResultCall -------------------success----------------------");
        }

        public static void OnReqPlayerInfoCall(byte[] data)
        {
            EDebug.Log("OnReqPlayerInfoCall -------------------refresh data--------------------------"); 
            var result = ResPlayerInfo.Parser.ParseFrom(data);
            PlayerModel.PlayerData.RefreshPlayerInfo(result);
        }
    }
}
