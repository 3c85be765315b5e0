/*
 * Boots the game's shared services from one persistent singleton. When enabled, it hooks
 * network-state and logging events, makes GDS config files load from the serialized TextAsset
 * list, and registers player, mail and march message handlers. Each frame it advances marches and
 * player state, but only once player data is ready. It also shuts the network down on quit and
 * routes log reports to Crashlytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.March;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.Model.Mail;
using Fabric.Crashlytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.CustomAssets.Scripts.Model {
    public class GameMain : Singleton<GameMain> {

        [SerializeField]
        protected List<TextAsset> GdsTextAssets;

        public static string CachePatch {
            get { return Application.temporaryCachePath; }
        }

        /// <summary>
        /// Setting ReadFileDataFunc here means GdsManager reads configs through ReadDataConfig
        /// below, so the GdsTextAssets list must hold every config file it asks for.
        /// </summary>
        protected void OnEnable () {
            PomeloClient.NetWorkStateChangedEvent += NetStateChanged;

            Transporter.FabricLog += FabricLog;
            GdsManager.Instance.ReadFileDataFunc = ReadDataConfig;
            PlayerNetManager.RegisterEvents ();
            MailManager.RegisterPushMailInfo ();
            MarchManager.RegisterEvents ();
        }

        protected byte[] GetFileByteByPath (string path) {
            TextAsset text = Foundation.Res.Assets.Load<TextAsset> (path);
            return text.bytes;
        }

        /// <summary>
        /// Only the two event handlers from OnEnable are removed here; the config loader delegate
        /// and the manager registrations stay in place.
        /// </summary>
        protected override void OnDisable () {
            PomeloClient.NetWorkStateChangedEvent -= NetStateChanged;
            Transporter.FabricLog -= FabricLog;
        }

        protected void Update () {
            // 当playerdata初始化完成，才开始处理游戏逻辑。
            if (PlayerModel.IsPlayerDataReady) {
                // The two checks are independent: marches need loaded GDS data, while player state
                // needs synced server time, so either can run without the other.
                if(GdsManager.Instance.LoadGdsFinish)
                    NoObjSingleton<MarchManager>.Instance.Update ();
                if(Utility.ServerTimeReady)
                    PlayerState.UpdateState (PlayerModel.PlayerData, null, Utility.GetServerTime ());
            }
        }

        private void FabricLog(string type,string msg,string stackTrace) {
            Crashlytics.RecordCustomException(type,msg,stackTrace);
        }

        protected void OnApplicationQuit () {
            // 有些平台不会触发OnDisable，因此在application quit的时候，主动触发网络断开。
            NoObjSingleton<PomeloClient>.Instance.Disconnect ();
        }

        private void NetStateChanged (NetWorkState state) {
            Debug.Log ("NetWorkStateChanged : " + state);
            FabricLog("Network","NetWorkStateChanged : " + state,string.Empty);
        }
        
        public static string CacheAssetBundlePath {
            get { return Application.temporaryCachePath + "/AssetBundles"; }
        }

        /// <summary>
        /// Matches the asset name exactly, with case counted. LINQ First throws
        /// InvalidOperationException when no asset matches.
        /// </summary>
        public byte[] ReadDataConfig (string fileName) {
            TextAsset asset = GdsTextAssets.First (ta => ta.name.Equals (fileName));
            return asset.bytes;
        }

        public static string Platform {
            get { return CommonUtils.Platform (); }
        }
    }
}
