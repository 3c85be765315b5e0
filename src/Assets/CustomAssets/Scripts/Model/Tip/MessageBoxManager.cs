/*
 * Routes network, sync and app-update events to UI callbacks that the presentation layer registers
 * through SetHandleFun. OnEnable subscribes the handlers to static events and OnDisable removes
 * them, so events only reach this object while it is enabled. The static Show, ShowFloatTip and
 * BoxHide methods forward to the registered callbacks and do nothing until SetHandleFun has
 * supplied them. During a game server login, timeouts, errors and two ticket error codes clear the
 * cached server and restart login through the ticket server, and the ticket errors then show no
 * box.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Account;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;


namespace Assets.CustomAssets.Scripts.Model.Tip
{
    public class MessageBoxManager : Singleton<MessageBoxManager>
    {
        /// <summary>
        /// Callback that renders a floating tip; its bool result is ignored by ShowFloatTip.
        /// </summary>
        private Func<string, bool> _floatFun;

        /// <summary>
        /// Callback that shows a message box for a MessageBoxInfo; its result is ignored by Show.
        /// </summary>
        private Func<MessageBoxInfo, bool> _boxFun;

        /// <summary>
        /// Callback that hides the current message box, used by BoxHide.
        /// </summary>
        private Func<bool> _hideBoxFun;

        private bool _reConnecting;

        /// <summary>
        /// URL from the last update event, read by UpdateApp when the user confirms.
        /// </summary>
        private string _updateUrl;

        protected void OnEnable()
        {
            PomeloClient.NetWorkStateChangedEvent += NetWorkStateChanged;

            PomeloClient.NetMsgErrorEvent += OnNetMsgError;
            NetHelper.NetHelper.UpdateAppEvent += OnUpdateAppEvent;
            EventHelper.SyncErrorEvent += ErrorCodeHandle;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            PomeloClient.NetWorkStateChangedEvent -= NetWorkStateChanged;
            PomeloClient.NetMsgErrorEvent -= OnNetMsgError;
            NetHelper.NetHelper.UpdateAppEvent -= OnUpdateAppEvent;
            EventHelper.SyncErrorEvent -= ErrorCodeHandle;
        }

        /// <summary>
        /// Replaces all three callbacks at once; passing null for one turns the matching static
        /// method into a no-op.
        /// </summary>
        public void SetHandleFun(Func<string, bool> floatFun, Func<MessageBoxInfo, bool> boxFun, Func<bool> hideBoxFun)
        {
            _floatFun = floatFun;
            _boxFun = boxFun;
            _hideBoxFun = hideBoxFun;
        }

        public static void Show(MessageBoxInfo messageInfo)
        {
            // The message is silently dropped when no box handler is registered.
            if (Instance._boxFun != null)
            {
                InstanceField._boxFun(messageInfo);
            }
        }

        public static void ShowFloatTip(string floatTip)
        {
            if (Instance._floatFun != null)
            {
                InstanceField._floatFun(floatTip);
            }
        }

        private void OnUpdateAppEvent(bool force, string url)
        {
            // The URL is stored before the box is shown because the confirm action reads it later.
            // A forced update sets DontClose.
            _updateUrl = url;
            Show(new MessageBoxInfo
            {
                ConfirnAction = UpdateApp,
                ConfirmText = LangUtil.GetString("UI_UpdateApp_Button"),
                Contents = LangUtil.GetString("UI_UpdateApp_Text"),

                DontClose = force,
                Title = LangUtil.GetString("UI_UpdateApp_Title")
            });
        }

        private void UpdateApp()
        {
            // The URL is handed to the platform before Quit ends the application.
            Application.OpenURL(_updateUrl);
            Application.Quit();
        }

        private void NetWorkStateChanged(NetWorkState state)
        {
            // On a timeout or error during a pending game server login, the flag is cleared first
            // so this fallback runs once. The cached server is then wiped and login restarts
            // through the ticket server.
            if (state == NetWorkState.Timeout || state == NetWorkState.Error)
            {
                if (PomeloClient.Instance.GameServerLogining)
                {
                    PomeloClient.Instance.GameServerLogining = false;
                    ClearLocalServerInfo();
                    TicketServerLogin.Instance.Connnect();
                }
            }
            // A disconnect shows a box with DontClose set, and its confirm action calls ReConnect.
            if (state == NetWorkState.Disconnected)
            {
                Show(new MessageBoxInfo
                {
                    ConfirnAction = ReConnect,
                    ConfirmText = LangUtil.GetString("UI_Warning_NetError_Button"),
                    Contents = LangUtil.GetString("UI_Warning_NetError_Text"),

                    DontClose = true,
                    Title = LangUtil.GetString("UI_Warning_NetError_Title")
                });
            }
        }

        private void OnNetMsgError(ResultCode code)
        {
            // These two ticket errors restart login silently only while a game server login is
            // pending. Any other code, or the same codes outside a login, falls through to a
            // generic box.
            if (PomeloClient.Instance.GameServerLogining)
            {

                if (code == ResultCode.ErrTicketThereIsNoTicketForThisDevice ||
                    code == ResultCode.ErrTicketFailedServerIdError)
                {
                    ClearLocalServerInfo();
                    TicketServerLogin.Instance.Connnect();
                    return;
                }
            }
            // The text key is built from the numeric code, so code 23 looks up NetMsgErrorCode_23.
            Show(new MessageBoxInfo
            {
                Contents = LangUtil.GetString("NetMsgErrorCode_" + (int)code),
            });

        }

        private void ErrorCodeHandle(string errorCode)
        {
            // The string is treated as a localization key, and its text is shown as a floating
            // tip.
            ShowFloatTip(LangUtil.GetString(errorCode));
        }

        private void ReConnect()
        {
            // Sets the reconnecting flag before starting the connection through NetHelper.
            _reConnecting = true;
            NetHelper.NetHelper.Instance.Connect();
        }

        public static void BoxHide()
        {
            if (Instance._hideBoxFun != null)
            {
                InstanceField._hideBoxFun();
            }
        }

        /// <summary>
        /// Overwrites the cached last game server id, host name and port with zero or empty values.
        /// </summary>
        private void ClearLocalServerInfo()
        {
            PlayerPrefs.SetInt("LastGameServerId", 0);
            PlayerPrefs.SetString("LastGameServerHostName", string.Empty);
            PlayerPrefs.SetInt("LastGameServerPort", 0);
        }
    }
}
