/*
 * Connects to a ticket server, asks which game server to use, stores the answer in PlayerPrefs and
 * then calls NetHelper.Connect. Connnect sets PomeloClient's TicketServerLogining flag and starts
 * the client. Init subscribes to network state changes, so that a Connected state seen while the
 * flag is set sends a ReqGetLoginServerInfo with device and app details. LoginCallback parses the
 * reply; on success it saves the server id, host and port before connecting onward. ServerHost
 * picks one of two fixed hosts by VersionBranch.IsFuture and allows an override outside release
 * builds.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.NativeCaller;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Account
{
    public class TicketServerLogin : NoObjSingleton<TicketServerLogin>
    {
        /// <summary>
        /// Used for every ticket server connect; it is public and static, so it can be changed
        /// before Connnect.
        /// </summary>
        public static int ServerPort = 80;

        /// <summary>
        /// Becomes true once the setter stores a value different from the cached one. From then on,
        /// the getter returns that value instead of the default, except in release builds.
        /// </summary>
        private static bool _setServerHost;
        private static string _serverHost;
        private const string FutureServerHost = "ticket-future.example";
        private const string NormalServerHost = "ticket.example";

        public static string ServerHost
        {
            get
            {
                string host = VersionBranch.IsFuture ? FutureServerHost : NormalServerHost;
               
                // The release check comes first, so an override is ignored when IsRelease has the
                // value true; a null IsRelease counts as not release.
                if (SystemGlobalSettings.IsRelease != null && SystemGlobalSettings.IsRelease.Value)
                {
                    return host;
                }
                
                if (_setServerHost)
                {
                    return _serverHost;
                }
                    
                // Caching the default here means that a later assignment of that same host hits
                // the setter's equality check and does not mark an override. Until an override
                // exists, the default follows IsFuture on each read.
                _serverHost = host;
         
                return _serverHost;
            }
            set
            {
                // Before any read, _serverHost is null, so assigning any non-null host marks an
                // override.
                if (_serverHost == value)
                {
                    return;
                }

                _setServerHost = true;
                _serverHost = value;
            }
        }

        public void Connnect()
        {
            // The flag is set before InitClient so that NetWorkStateChanged sees it when the
            // Connected state arrives.
            NoObjSingleton<PomeloClient>.Instance.TicketServerLogining = true;
            NoObjSingleton<PomeloClient>.Instance.InitClient(ServerHost, ServerPort);
        }

        protected override void Init()
        {
            base.Init();
            PomeloClient.NetWorkStateChangedEvent += NetWorkStateChanged;
        }

        private static void NetWorkStateChanged(NetWorkState state)
        {
            // Connected states reported while the flag is clear are ignored.
            if (state == NetWorkState.Connected && NoObjSingleton<PomeloClient>.Instance.TicketServerLogining)
            {
                LoginTicketServer();
            }
        }

        private static void LoginTicketServer()
        {
            CommonUtils.AddUserLog("NetServer", "connnectBegin");

            ReqGetLoginServerInfo req = new ReqGetLoginServerInfo();
            // The device id is cached in PlayerPrefs so the same id is reused across launches; it
            // is fetched natively only when the stored value is missing or empty.
            string deviceId = PlayerPrefs.GetString("UUID", string.Empty);
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = NoObjSingleton<NativeController>.Instance.GetUUID();
                PlayerPrefs.SetString("UUID", deviceId);
            }

            req.DeviceId = deviceId;
            // The advertising id is cached the same way as the device id.
            string googleId = PlayerPrefs.GetString("GAID", string.Empty);
            if (string.IsNullOrEmpty(googleId))
            {
                googleId = NoObjSingleton<NativeController>.Instance.GetGAID();
                PlayerPrefs.SetString("GAID", googleId);
            }

            req.AdvertisingId = googleId;

            req.DeviceModel = SystemInfo.deviceModel;
            req.Os = GameMain.Platform;
            req.OsVersion = SystemInfo.operatingSystem;
            // Both language fields are fixed to "en" rather than read from the device.
            req.OsLang = "en";
            req.App = Application.identifier;
            req.AppVersion = Application.version;
            req.AppLang = "en";

            // The reply bytes go to LoginCallback.
            NoObjSingleton<PomeloClient>.Instance.Login(CmdWrapper.Types.CmdType.ReqGetLoginServerInfo, req, LoginCallback);
        }

        private static void LoginCallback(byte[] obj)
        {
            ResGetLoginServerInfo info = ResGetLoginServerInfo.Parser.ParseFrom(obj);
            // A failing result code stops the login with the code's message, as another error
            // reply shows; nothing is saved and no connection is made.
            if (info.ResultCode != ResGetLoginServerInfo.Types.ResultCode.Success)
            {
                MessageBoxManager.Show(new MessageBoxInfo
                {
                    Contents = LangUtil.GetString("NetMsgErrorCode_" + (int)info.ResultCode),
                });
                return;
            }

            // Saved for later reads; ElvaLoadingItem, for example, reads LastGameServerId.
            PlayerPrefs.SetInt("LastGameServerId", info.ServerId);
            PlayerPrefs.SetString("LastGameServerHostName", info.ServerHost);
            PlayerPrefs.SetInt("LastGameServerPort", info.ServerPort);

            NoObjSingleton<NetHelper.NetHelper>.Instance.Connect();
            CommonUtils.AddUserLog("NetServer", "connnectEnd");
        }
    }
}
