/*
 * Connects to the last-used game server, logs in once the socket is up, and loads the login
 * response into the player model. Init subscribes to socket state changes. Connect records a start
 * time and raises the client's GameServerLogining flag. When the state becomes Connected with that
 * flag still set, LoginGameServer sends a request built from cached identifiers and
 * platform-account data. LoginCallback clears the flag, handles app-update status, applies the
 * data through SetPlayerDatas, starts the heartbeat and raises the success events.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Network;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.NativeCaller;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.NetHelper
{
    public class NetHelper : NoObjSingleton<NetHelper>
    {
        public static string LoginUrl = "login-s1.example";
        public static int LoginPort = 80;

        public static Action<ResPlayerInfo> InitPlayerDataAction;
        public static Action<bool, string> UpdateAppEvent;
        public static Action LoginSuccessEvent;
        /// <summary>
        /// Start time of the latest Connect call, used only to log how long the connection took.
        /// </summary>
        private float time;

        protected override void Init()
        {
            base.Init();
            time = 0;
            // Subscribed once at singleton init, so every later connection state change is routed
            // here.
            PomeloClient.NetWorkStateChangedEvent += NetWorkStateChanged;
        }

        private void NetWorkStateChanged(NetWorkState state)
        {
            // The GameServerLogining check keeps reconnects made for other purposes, such as
            // ticket-server logins, from triggering a game-server login.
            if (state == NetWorkState.Connected && NoObjSingleton<PomeloClient>.Instance.GameServerLogining)
            {
                // For example, Connect at 10.0 s and Connected at 10.8 s logs 0.8.
                var time = Time.realtimeSinceStartup - this.time;
                Debug.Log("Connect Time : " + time);

                LoginGameServer();
            }
        }

        #region Connection

        public void Connect()
        {
            time = Time.realtimeSinceStartup;
            var lastServerHostName = PlayerPrefs.GetString("LastGameServerHostName");
            var lastPort = PlayerPrefs.GetInt("LastGameServerPort");

            // These two flags must be set before InitClient, because NetWorkStateChanged reads
            // GameServerLogining when the connection reports Connected.
            NoObjSingleton<PomeloClient>.Instance.TicketServerLogining = false;
            NoObjSingleton<PomeloClient>.Instance.GameServerLogining = true;
            NoObjSingleton<PomeloClient>.Instance.InitClient(lastServerHostName, lastPort, null);
        }

        public void LoginGameServer()
        {
            CommonUtils.AddUserLog("NetServer", "loginBegin");

            ReqLogin req = new ReqLogin();

            // Device and advertising IDs are fetched once and then cached in PlayerPrefs, so later
            // logins send the same values.
            var deviceId = PlayerPrefs.GetString("UUID", string.Empty);
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = NoObjSingleton<NativeController>.Instance.GetUUID();
                PlayerPrefs.SetString("UUID", deviceId);
            }

            req.DeviceId = deviceId;
            Debug.Log("$$$ DeviceId:" + deviceId);

            var gaid = PlayerPrefs.GetString("GAID", string.Empty);
            if (string.IsNullOrEmpty(gaid))
            {
                gaid = com.adjust.sdk.Adjust.getAdid();
                PlayerPrefs.SetString("GAID", gaid);
            }
            req.AdvertisingId = gaid;
            req.DeviceModel = SystemInfo.deviceModel;
            req.Os = GameMain.Platform;
            req.OsVersion = SystemInfo.operatingSystem;
            req.OsLang = "en";
            req.App = Application.identifier;
            req.AppVersion = Application.version;
            req.AppLang = "en";

            int isRestart = PlayerPrefs.GetInt("is_restart_player");

            int lastPlatform = PlayerPrefs.GetInt("PlayerLoginPlatform");
            string lastPlatformUserId = PlayerPrefs.GetString("PlatformUserId");
            string lastPlatformUserName = PlayerPrefs.GetString("PlatformUserName");

            Dictionary<int, PlatformLoginInfo> loginPlatform = Singleton<PlatformLoginController>.Instance.GetLoginPlatformInfo();

            // Identity priority is a one-shot restart flag first, then the platform controller's
            // accounts, then the platform cached in PlayerPrefs. Without any of these, the request
            // carries only device data.
            if (isRestart == 1)
            {
                req.IsRestart = true;
                // Reset immediately so only this one login is sent as a restart.
                PlayerPrefs.SetInt("is_restart_player", 0);
            }
            else if (loginPlatform.Count > 0)
            {
                // Only the first dictionary entry is examined because of the unconditional break.
                // If its ID is empty, no platform fields are set.
                foreach (int platform in loginPlatform.Keys)
                {
                    if (!string.IsNullOrEmpty(loginPlatform[platform].ID))
                    {
                        req.Platform = (ReqLogin.Types.PlatformType)platform;
                        req.PlatformUserName = loginPlatform[platform].Name;
                        req.PlatformUserId = loginPlatform[platform].ID;
                    }
                    break;
                }
            }
            else if (lastPlatform != 0 && !string.IsNullOrEmpty(lastPlatformUserId))
            {
                req.Platform = (ReqLogin.Types.PlatformType)lastPlatform;
                req.PlatformUserName = lastPlatformUserName;
                req.PlatformUserId = lastPlatformUserId;
            }

            NoObjSingleton<PomeloClient>.Instance.Login(CmdWrapper.Types.CmdType.ReqLogin, req, LoginCallback);
        }

        void LoginCallback(byte[] obj)
        {
            // Cleared before parsing, so further Connected events no longer start a login even if
            // the response forces an update.
            NoObjSingleton<PomeloClient>.Instance.GameServerLogining = false;


            var loginRes = Com.Albetro.Cod.Protocol.ResLogin.Parser.ParseFrom(obj);

            // A forced update stops here, before any player data is applied or success events
            // fire. An optional update raises the event with false and then continues the login.
            if (loginRes.UpdateStatus == ResLogin.Types.UpdateStatus.ForceUpdate)
            {
                Utility.SafePostEvent(UpdateAppEvent, true, loginRes.AppUpdateUrl);
                return;
            }
            else if (loginRes.UpdateStatus == ResLogin.Types.UpdateStatus.NeedUpdate)
            {
                Utility.SafePostEvent(UpdateAppEvent, false, loginRes.AppUpdateUrl);
            }

            PlayerPrefs.SetInt("IsNewPlayerFlag", 1);

            // The cached platform account is cleared after a successful login, so the PlayerPrefs
            // fallback in LoginGameServer applies only until the next successful login.
            PlayerPrefs.SetInt("PlayerLoginPlatform", 0);
            PlayerPrefs.SetString("PlatformUserId", string.Empty);
            PlayerPrefs.SetString("PlatformUserName", string.Empty);

            SetPlayerDatas(loginRes);

            Debug.Log("ResLogin PlayerId :" + loginRes.PlayerId + " PlayerName: " + loginRes.PlayerName);
            Fabric.Crashlytics.Crashlytics.SetUserName(loginRes.PlayerName);
            Fabric.Crashlytics.Crashlytics.SetUserIdentifier(loginRes.PlayerId.ToString());

            Utility.SafePostEvent(InitPlayerDataAction, loginRes.PlayerInfo);

            // The heartbeat starts only after the player data has been applied and the init event
            // has been posted.
            NoObjSingleton<PomeloClient>.Instance.StartHeartBeatService();

            Utility.SafePostEvent(LoginSuccessEvent);
            CommonUtils.SendLog("login", null);
            CommonUtils.AddUserLog("NetServer", "loginSuccess");
        }

        void SetPlayerDatas(ResLogin resLogin)
        {
            // Server time is set first because PlayerState.UpdateState below reads it through
            // GetServerTime.
            Utility.SetSeverTime(resLogin.Time);
            // Player data is marked ready before the individual lists are filled, so any code that
            // reacts to this flag during the calls below sees partial data.
            PlayerModel.IsPlayerDataReady = true;
            PlayerState.UpdateState(PlayerModel.PlayerData, null, Utility.GetServerTime());

            PlayerModel.PlayerData.SetBindAccountInfo(resLogin.BindInfos);
            PlayerModel.PlayerData.SetBuildingData(resLogin.PlayerInfo.BuildingList, true);
            PlayerModel.PlayerData.SetOutBuildingData(resLogin.PlayerInfo.OutBuildingInfos);
            PlayerModel.PlayerData.SetUnlockAreaList(resLogin.PlayerInfo.UnlockedAreaList);
            PlayerModel.PlayerData.SetUnlockingAreaList(resLogin.PlayerInfo.UnlockingAreaList);
            PlayerModel.PlayerData.SetArmyData(resLogin.PlayerInfo.ArmsInfo);
            PlayerModel.PlayerData.SetArmyQueueData(resLogin.PlayerInfo.ArmsQueue);
            CommonUtils.UserId = PlayerModel.PlayerData.Id;
            PlayerModel.PlayerData.SetWeaponPartsData(resLogin.PlayerInfo.WeaponPartInfos);
        }
        #endregion
    }
}
