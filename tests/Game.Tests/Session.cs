using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.NativeCaller;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.Foundation.VersionBranch;
using GameServer;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The set-up and tear-down that the tests of a logged-in player share: the prefs, the texts, the window
    /// manager, the game's own login against the server stand-in, and the start's scene roots and statics.
    /// </summary>
    internal static class Session
    {
        // The prefs in the test's own folder, the texts from the tables, the resources' paths and the window manager.
        internal static CODWindowManager Begin(string prefs, GameObject uiRoot)
        {
            PlayerPrefs.Folder = prefs;
            LangUtil.GetValueFunc = GdsManager.Instance.GetValueFunc;
            FileUtil.LoadPathFile("LocalFilePath");
            return uiRoot.AddComponent<CODWindowManager>();
        }

        internal static void LoadCityMap()
        {
            CityMap.InitTileMap(Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<TextAsset>("data/InnerCity").bytes);
        }

        // The city's managers: the login controller, the version, the guide (the building menu's buttons register
        // with it) and the message boxes, each box handed to the test.
        internal static void CityManagers(GameObject game, Func<MessageBoxInfo, bool> onBox)
        {
            game.AddComponent<PlatformLoginController>();
            game.AddComponent<VersionBranch>();
            game.AddComponent<ForceGuideManager>();
            game.AddComponent<MessageBoxManager>().SetHandleFun(tip => true, onBox, () => true);
        }

        // The game's own login against the server stand-in, through the game server stored in the prefs.
        internal static void Login(Server server)
        {
            PlayerPrefs.SetString("LastGameServerHostName", IPAddress.Loopback.ToString());
            PlayerPrefs.SetInt("LastGameServerPort", server.Port);
            NoObjSingleton<NetHelper>.Instance.Connect();
            Assert.True(Frames.RunUntil(() => PlayerModel.IsPlayerDataReady));
        }

        // The connection, the server, the player's readiness, the texts, the frames' work and the prefs folder.
        internal static void End(Server server, string prefs)
        {
            Disconnect(server);
            Forget(prefs);
        }

        private static void Disconnect(Server server)
        {
            NetHelper.InitPlayerDataAction -= PlayerNetManager.InitByPlayerInfo;
            NoObjSingleton<PomeloClient>.Instance.Disconnect();
            server.Stop();
        }

        private static void Forget(string prefs)
        {
            PlayerModel.IsPlayerDataReady = false;
            LangUtil.GetValueFunc = null;
            PlayerLoop.Reset();
            PlayerPrefs.Folder = null;
            if (Directory.Exists(prefs))
            {
                Directory.Delete(prefs, true);
            }
        }

        // As End, with the city scene's roots and the test's own objects destroyed before the frames' work is dropped.
        internal static void EndCity(Server server, string prefs, params GameObject[] objects)
        {
            Disconnect(server);
            foreach (var root in new[] { "City", "Main Camera", "SceneUI" })
            {
                UnityEngine.Object.DestroyImmediate(GameObject.Find(root));
            }
            foreach (var obj in objects)
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
            Forget(prefs);
        }

        // The start against the server stand-in, from the first scene.
        internal static void BeginStart(Server server, string prefs)
        {
            PlayerPrefs.Folder = prefs;
            server.Start();
            Start.Program.PointAtServer(IPAddress.Loopback.ToString(), server.Port);
            SceneManager.SceneBuilder = SceneRoots.Build;
        }

        // The start's scene roots, with the test's own, and what the game keeps for the whole session: the loading
        // run, the player, GameMain's player handler (which would refresh a later test's player twice) and the tables.
        internal static void EndStart(Server server, string prefs, params string[] roots)
        {
            Disconnect(server);
            foreach (var root in new[] { "GameMain", "UiRoot", "Managers", "Loading", "Main Camera", "SceneUI", "City", "Utility" })
            {
                UnityEngine.Object.DestroyImmediate(GameObject.Find(root));
            }
            foreach (var root in roots)
            {
                UnityEngine.Object.DestroyImmediate(GameObject.Find(root));
            }
            typeof(LoadingItemBase).GetField("AllLoadingItemBases", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new List<LoadingItemBase>());
            LoadingSceneFirstPlayItem.LoadingSceneFirstPlayItemDic.Clear();
            LoadingSceneFirstPlayItem.LoadingSceneFinishDic.Clear();
            LoadingItemsManagerBase.AllRate = 0;
            typeof(PlayerData).GetField("_playerinfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(PlayerModel.PlayerData, null);
            typeof(PlayerData).GetField("_buildHospitalMax", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(NoObjSingleton<BattleData>).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            SystemGlobalSettings.IsRelease = null;
            GdsManager.Instance.OnRestartGame();
            GdsManager.Instance.LoadGdsFinish = false;
            SceneManager.SceneBuilder = null;
            Forget(prefs);
        }
    }
}
