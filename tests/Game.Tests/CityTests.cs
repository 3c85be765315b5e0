using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using GameServer;
using Google.Protobuf;
using UnityEngine;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Game.Tests
{
    public class CityTests : WithTables
    {
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "city-tests-" + Guid.NewGuid());
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        private readonly ConcurrentQueue<CmdWrapper> _received = new ConcurrentQueue<CmdWrapper>();
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly GameObject _boxes = new GameObject("MessageBoxes");
        private MessageBoxInfo _box;

        public CityTests()
        {
            PlayerPrefs.Folder = _prefs;
            FileUtil.LoadPathFile("LocalFilePath");
            LangUtil.GetValueFunc = GdsManager.Instance.GetValueFunc;
            CityMap.InitTileMap(Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<TextAsset>("data/InnerCity").bytes);
            _uiRoot.AddComponent<CODWindowManager>();
            _boxes.AddComponent<PlatformLoginController>();
            _boxes.AddComponent<VersionBranch>();
            _boxes.AddComponent<MessageBoxManager>().SetHandleFun(tip => true, box => { _box = box; return true; }, () => true);
            _server.Received += _received.Enqueue;
            _server.Start();

            // The game's own login, against the server stand-in.
            PlayerPrefs.SetString("LastGameServerHostName", "127.0.0.1");
            PlayerPrefs.SetInt("LastGameServerPort", _server.Port);
            NetHelper.InitPlayerDataAction += PlayerNetManager.InitByPlayerInfo;
            NoObjSingleton<NetHelper>.Instance.Connect();
            Assert.True(RunUntil(() => PlayerModel.IsPlayerDataReady));
            Start.CityScene.Create();
            PlayerLoop.RunFrames(2);
        }

        public override void Dispose()
        {
            NetHelper.InitPlayerDataAction -= PlayerNetManager.InitByPlayerInfo;
            NoObjSingleton<PomeloClient>.Instance.Disconnect();
            _server.Stop();
            foreach (var root in new[] { "City", "Main Camera", "SceneUI" })
            {
                UnityEngine.Object.DestroyImmediate(GameObject.Find(root));
            }
            UnityEngine.Object.DestroyImmediate(_uiRoot);
            UnityEngine.Object.DestroyImmediate(_boxes);
            // The player's data lives for the whole session; the next login starts it afresh.
            typeof(PlayerData).GetField("_playerinfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(PlayerModel.PlayerData, null);
            PlayerModel.IsPlayerDataReady = false;
            LangUtil.GetValueFunc = null;
            PlayerLoop.Reset();
            PlayerPrefs.Folder = null;
            if (Directory.Exists(_prefs))
            {
                Directory.Delete(_prefs, true);
            }
            base.Dispose();
        }

        [Fact]
        public void UpgradeFromTheDetailWindowSpendsResourcesFillsTheQueueAndReachesTheServer()
        {
            var commandCenter = CityModelView.GetBuildingBaseModelViewByUId(1);
            OpenWindow(UiViewEnum.BuildingDetailView, new BuildingDetailData { Bbmv = commandCenter, Type = BuildingDetailType.Upgrade });

            Click("UiRoot/Window/BuildingDetailView/UpgradeBox/BuildBtn");

            var notify = Receive<NotifyBuildingUpgrade>(CmdType.NotifyBuildingUpgrade);
            Assert.Equal(1, notify.BuildingId);
            Assert.False(notify.IsInstantFinish);
            Assert.True(commandCenter.IsUpgrading);
            Assert.Equal(3000, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Can));
            Assert.Equal(900000, commandCenter.EndTime - commandCenter.StartTime);
        }

        private void OpenWindow(UiViewEnum window, object data)
        {
            CODWindowManager.Instance.Open(window, data);
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(window), 10));
            PlayerLoop.RunFrame();
        }

        private static void Click(string path)
        {
            var screen = new StringWriter();
            Terminal.Execute("click " + path, screen);
            Assert.Equal(string.Empty, screen.ToString());
        }

        private T Receive<T>(CmdType cmdType) where T : IMessage<T>, new()
        {
            Assert.True(RunUntil(() => _received.Any(c => c.CmdType == cmdType)));
            var cmd = _received.First(c => c.CmdType == cmdType);
            return new MessageParser<T>(() => new T()).ParseFrom(cmd.CmdData);
        }

        // Frames until the condition holds, with a pause for the socket threads between them.
        private static bool RunUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(1);
            }
            return condition();
        }
    }
}
