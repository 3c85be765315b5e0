/*
 * Loading step that connects to the game server and holds the loading coroutine until NetHelper
 * reports login success. The success flag is reset in OnEnable and set by the event handler, which
 * also records tracking events.
 */
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.TrackUtil;
using Assets.CustomAssets.Scripts.Model.Account;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.LoadingItems
{
    public class LoginGameServerLoadingItem : LoadingItemBase
    {
        protected bool _loginSuccess;

        protected override void OnEnable()
        {
            base.OnEnable();

            _loginSuccess = false;
            NetHelper.LoginSuccessEvent += OnLoginSuccess;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            NetHelper.LoginSuccessEvent -= OnLoginSuccess;
        }
        
        private void OnLoginSuccess()
        {
            _loginSuccess = true;
            TrackController.Track(TrackCategory.NORMAL, "Login");
            TrackController.TrackNewUser("01_Login");
        }
        
        protected override IEnumerator ActualLoadingCoroutine()
        {
            // With no stored game server host, the connection goes through the ticket server;
            // otherwise it connects directly.
            var gameServerHost = PlayerPrefs.GetString("LastGameServerHostName", string.Empty);
            if (string.IsNullOrEmpty(gameServerHost))
            {
                NoObjSingleton<TicketServerLogin>.Instance.Connnect();
            }
            else
            {
                NoObjSingleton<NetHelper>.Instance.Connect();
            }
            
            // Polls at each frame end with no timeout, so the step stays pending until login
            // succeeds.
            while (!_loginSuccess)
            {
                yield return new WaitForEndOfFrame();
            }
            
            yield return null;
        }
    }
}
