using System;
using System.IO;
using System.Linq;
using System.Net;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using GameServer;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Game.Tests
{
    public class SoldierTests : WithTables
    {
        private static readonly string PlayerFile = Path.Combine(AppContext.BaseDirectory, "player.json");
        private readonly long _now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly GameObject _boxes = new GameObject("MessageBoxes");
        private readonly CODWindowManager _manager;

        public SoldierTests()
        {
            FileUtil.LoadPathFile("LocalFilePath");
            _manager = _uiRoot.AddComponent<CODWindowManager>();
            // Every message box is confirmed at once.
            _boxes.AddComponent<MessageBoxManager>().SetHandleFun(null, info =>
            {
                info.ConfirnAction();
                return true;
            }, null);
            Utility.SetSeverTime(_now);
            LangUtil.GetValueFunc = GdsManager.Instance.GetValueFunc;
        }

        public override void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_uiRoot);
            UnityEngine.Object.DestroyImmediate(_boxes);
            NoObjSingleton<PomeloClient>.Instance.Disconnect();
            PlayerModel.IsPlayerDataReady = false;
            LangUtil.GetValueFunc = null;
            base.Dispose();
        }

        [Fact]
        public void HospitalHealsAllTheWoundedThatThePushFromTheServerBrought()
        {
            var server = new Server(0, PlayerFile);
            server.Start();
            try
            {
                PlayerData player = Login(server);
                Assert.Equal(20, player.MapHospitalSoldier[10101].Count);

                var window = Open(UiViewEnum.HospitalNewView);
                Assert.Equal("30/500", TextOf(window, "WoundedTxt"));
                Click(window, "SelectAllToggle");
                // 20 x (20 cans, 10 steel) and 10 x (110 cans, 80 steel); 20 x 5 s and 10 x 7 s.
                Assert.Equal("1.5K/5K", TextOf(window, "ConsumeRect/CanItem/NumTxt"));
                Assert.Equal("1K/5K", TextOf(window, "ConsumeRect/SteelItem/NumTxt"));
                Assert.Equal("00:02:50", TextOf(window, "ConsumeRect/TxtConsumeTime"));

                var replies = 0;
                Action<System.Collections.Generic.Dictionary<int, ArmyInfo>> counted = _ => replies++;
                EventHelper.InitHospitalListAction += counted;
                Click(window, "ConsumeRect/BtnTreatNormal");
                Assert.True(RunUntil(() => replies == 2));
                EventHelper.InitHospitalListAction -= counted;

                Assert.Equal(3500, player.GetAllResourceByResourceType(ResourceType.Can));
                Assert.Equal(0, player.MapHospitalSoldier[10101].Count);
                Assert.Equal("0/500", TextOf(window, "WoundedTxt"));
                Assert.Equal("2", TextOf(window, "TreatQueueTxt"));
                // The shorter batch heals first, one soldier each 7 s.
                PlayerState.UpdateState(player, null, player.UpdateTime + 14000);
                Assert.Equal(52, player.GetArmyInfoByArmsId(10102).Count);
                Assert.Equal(100, player.GetArmyInfoByArmsId(10101).Count);
            }
            finally
            {
                server.Stop();
            }
        }

        private PlayerData Login(Server server)
        {
            PlayerNetManager.RegisterEvents();
            var client = NoObjSingleton<PomeloClient>.Instance;
            client.InitClient(IPAddress.Loopback.ToString(), server.Port);
            ResLogin login = null;
            var connected = false;
            Action<NetWorkState> onState = state => connected = state == NetWorkState.Connected;
            PomeloClient.NetWorkStateChangedEvent += onState;
            Assert.True(RunUntil(() => connected));
            PomeloClient.NetWorkStateChangedEvent -= onState;
            client.Request(CmdType.ReqLogin, new ReqLogin(), data => login = ResLogin.Parser.ParseFrom(data));
            Assert.True(RunUntil(() => login != null));
            PlayerModel.IsPlayerDataReady = true;
            var player = PlayerModel.PlayerData;
            PlayerState.UpdateState(player, null, _now);
            player.SetBuildingData(login.PlayerInfo.BuildingList, true);
            player.SetArmyData(login.PlayerInfo.ArmsInfo);
            player.SetArmyQueueData(login.PlayerInfo.ArmsQueue);
            player.RefreshPlayerInfo(login.PlayerInfo);
            Assert.True(RunUntil(() => player.MapHospitalSoldier.Count > 0));
            return player;
        }

        private GameObject Open(UiViewEnum view)
        {
            _manager.Open(view);
            PlayerLoop.RunFrames(5);
            return _manager.GetWindowByName(view.ToString());
        }

        private static void Click(GameObject window, string path)
        {
            Terminal.Execute("click " + PathOf(window.transform) + "/" + path, Console.Out);
        }

        private static string PathOf(Transform node)
        {
            return node.parent == null ? node.name : PathOf(node.parent) + "/" + node.name;
        }

        private static string TextOf(GameObject window, string path)
        {
            return window.transform.Find(path).GetComponent<Text>().text;
        }

        private static bool RunUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                PlayerLoop.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }
    }
}
