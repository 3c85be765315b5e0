/*
 * A thin wrapper over the Elva chat SDK interface. Each public method forwards to _sdk and does
 * nothing while it is null. Awake creates _sdk only on Android, so on other platforms every call
 * is a silent no-op. PostInitSetting sets the display name and stores and forwards the server id.
 * ShowConversation later reuses that id, and ServerId reports it; it stays "1" until
 * PostInitSetting runs with an SDK present.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model._3rd
{
    public class ElvaUtil : Singleton<ElvaUtil>
    {
        /// <summary>
        /// Stays null unless Awake ran on Android.
        /// </summary>
        private IElvaChatServiceSDK _sdk;

        /// <summary>
        /// Only PostInitSetting changes this, and only when the SDK exists.
        /// </summary>
        private string _serverId = "1";

        public string ServerId
        {
            get
            {
                return _serverId;
            }
        }

        public void PostInitSetting(string serverId)
        {
            if (null != _sdk)
            {
                // The id is stored inside the null check, so without an SDK the earlier value is
                // kept.
                _serverId = serverId;
                _sdk.setName("AIHelp Example");
                _sdk.setServerId(_serverId);
            }
        }

        public void ShowFAQs()
        {
            if (null != _sdk)
            {
                // Builds {"elva-custom-metadata": {"elva-tags": ["server1","pay3"]},
                // "showConversationFlag": "1"}; the tags are fixed and take no arguments.
                var diction = new Dictionary<string, object>();
                var array = new List<string> { "server1", "pay3" };
                diction.Add("elva-tags", array);
                var config = new Dictionary<string, object>();
                config.Add("elva-custom-metadata", diction);
                config.Add("showConversationFlag", "1");
                _sdk.showFAQs(config);
            }
        }

        public void ShowElva(string playerName, string playerUid, string serverId, string showConversationFlag)
        {
            if (null != _sdk)
            {
                _sdk.showElva(playerName, playerUid, serverId, showConversationFlag);
            }
        }

        /// <summary>
        /// Same as the four-argument overload, plus an extra config map passed through unchanged.
        /// </summary>
        public void ShowElva(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config)
        {
            if (null != _sdk)
            {
                _sdk.showElva(playerName, playerUid, serverId, showConversationFlag, config);
            }
        }

        public void ShowElvaOP(string playerName, string playerUid ,string serverId , string showConversationFlag){
            if(null != _sdk){
                _sdk.showElvaOP( playerName,  playerUid,  serverId , showConversationFlag);
            }
        }

        public void ShowElvaOP(string playerName, string playerUid ,string serverId , string showConversationFlag , Dictionary<string, object> config){
            if(null != _sdk){
                _sdk.showElvaOP( playerName,  playerUid,  serverId , showConversationFlag , config);
            }
        }
        /// <summary>
        /// The six-argument form also passes a tab index to the SDK.
        /// </summary>
        public void ShowElvaOP(string playerName, string playerUid ,string serverId , string showConversationFlag , Dictionary<string, object> config,int tabIndex){
            if(null != _sdk){
                _sdk.showElvaOP( playerName,  playerUid,  serverId , showConversationFlag , config, tabIndex);
            }
        }        

        public void SetName(string game_name)
        {
            if (null != _sdk)
            {
                _sdk.setName(game_name);
            }
        }

        public void SetUserId(string serverId)
        {
            if (null != _sdk)
            {
                _sdk.setUserId(serverId);
            }
        }

        public void SetUserName(string userName)
        {
            if (null != _sdk)
            {
                _sdk.setUserName(userName);
            }
        }

        /// <summary>
        /// Unlike PostInitSetting, this does not update _serverId, so ShowConversation and ServerId
        /// keep the earlier value.
        /// </summary>
        public void SetServerId(string serverId)
        {
            if (null != _sdk)
            {
                _sdk.setServerId(serverId);
            }
        }

        public void ShowConversation(string uid)
        {
            if (null != _sdk)
            {
                // Uses the id stored by PostInitSetting, not one given by the caller.
                _sdk.showConversation(uid, _serverId);
            }
        }

        public void SetSDKLanguage(string lang)
        {
            if (null != _sdk)
            {
                _sdk.setSDKLanguage(lang);
            }
        }

        public void ShowURL(string url)
        {
            if (null != _sdk)
            {
                _sdk.showURL(url);
            }
        }

        public void ShowVIPChat(string webAppId)
        {
            if (null != _sdk)
            {
                _sdk.showVIPChat(webAppId);
            }
        }

        public void SetFcmToken(string deviceToken, bool isVip)
        {
            if (null != _sdk)
            {
                _sdk.setFcmToken(deviceToken, isVip);
            }
        }

        public void ShowStoreReview()
        {
            if (null != _sdk)
            {
                _sdk.showStoreReview();
            }
        }

        protected override void Awake()
        {
            // base.Awake runs first, and the SDK is then created only on Android with the ids set
            // here.
            base.Awake();

            if (RuntimePlatform.Android == Application.platform)
            {
                var partner_id = "YOUR_PARTNER_ID";
                var domain = "YOUR_DOMAIN";
                var app_id = "YOUR_APP_ID";
                _sdk = new ElvaChatServiceSDKAndroid(app_id, domain, partner_id);
            }

        }


    }
}
