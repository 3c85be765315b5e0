/*
 * Tests the hospital and soldier training through their windows and through PlayerNetManager. Each
 * test's player comes from player.json, either by a real login against a local Server that reads
 * the file, or by Ready setting the model straight from it. The constructor gives the tests a
 * window manager and message boxes that confirm themselves, and it fixes the server time to _now.
 * Dispose restores the player's resources and wounded and clears the static hospital cache. Clicks
 * go through Terminal's click command with the full hierarchy path of the target, and texts are
 * read from Text components.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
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
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.View.Ui.SoldierProduction;
using GameServer;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using static Game.Tests.Frames;

namespace Game.Tests
{
    public class SoldierTests : WithTables
    {
        /// <summary>
        /// The building uid that the training queues are kept under; the barracks object in the
        /// production test is named building_5 to match it.
        /// </summary>
        private const long Barracks = 5;
        /// <summary>
        /// Both the Server and Ready read this file, so both kinds of test start from the same
        /// player.
        /// </summary>
        private static readonly string PlayerFile = Path.Combine(AppContext.BaseDirectory, "player.json");
        /// <summary>
        /// Taken once per test; it is both the server time and the clock that Ready sets.
        /// </summary>
        private readonly long _now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly GameObject _boxes = new GameObject("MessageBoxes");
        private readonly CODWindowManager _manager;

        public SoldierTests()
        {
            FileUtil.LoadPathFile("LocalFilePath");
            _manager = _uiRoot.AddComponent<CODWindowManager>();
            _uiRoot.AddComponent<VersionBranch>();
            // Every message box is confirmed at once.
            _boxes.AddComponent<MessageBoxManager>().SetHandleFun(null, info =>
            {
                // Each box's confirm action runs at once, so no test waits on a dialog.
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
            if (PlayerModel.IsPlayerDataReady)
            {
                // The next test that sets the player finds the resources of the player file and
                // no wounded.
                PlayerModel.PlayerData.GetPlayerInfo().Data = PlayerInfo().Data;
                PlayerModel.PlayerData.MapHospitalSoldier.Clear();
            }
            // The hospital building is cached in a static, for every player data.
            typeof(PlayerData).GetField("_buildHospitalMax", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PlayerModel.IsPlayerDataReady = false;
            LangUtil.GetValueFunc = null;
            base.Dispose();
        }

        [Fact]
        public void HospitalHealsAllTheWoundedThatTheLoginFromTheServerBrought()
        {
            // The Server serves the player file; Login reads the port from server.Port.
            var server = new Server(0, PlayerFile);
            server.Start();
            try
            {
                PlayerData player = Login(server);
                Assert.Equal(20, player.MapHospitalSoldier[10101].Count);

                var window = Open(UiViewEnum.HospitalNewView);
                // The file's wounded total 30: 20 of 10101 and 10 of 10102.
                Assert.Equal("30/500", TextOf(window, "WoundedTxt"));
                Click(window, "SelectAllToggle");
                // 20 x (20 cans, 10 steel) and 10 x (110 cans, 80 steel); 20 x 5 s and 10 x 7 s.
                Assert.Equal("1.5K/5K", TextOf(window, "ConsumeRect/CanItem/NumTxt"));
                // Cans: 400 + 1,100 = 1,500, shown as 1.5K; steel: 200 + 800 = 1,000, shown as 1K.
                // The time is 100 s + 70 s = 170 s, shown as 00:02:50.
                Assert.Equal("1K/5K", TextOf(window, "ConsumeRect/SteelItem/NumTxt"));
                Assert.Equal("00:02:50", TextOf(window, "ConsumeRect/TxtConsumeTime"));

                // The wounded change once as the client heals and once as the server's reply comes.
                var changes = 0;
                Action<Dictionary<int, ArmyInfo>> counted = _ => changes++;
                EventHelper.InitHospitalListAction += counted;
                Click(window, "ConsumeRect/BtnTreatNormal");
                // Waits for both the client's change and the server's reply.
                Assert.True(RunUntil(() => changes == 2));
                EventHelper.InitHospitalListAction -= counted;

                // 5,000 held minus the 1,500 cans spent.
                Assert.Equal(3500, player.GetAllResourceByResourceType(ResourceType.Can));
                Assert.Equal(0, player.MapHospitalSoldier[10101].Count);
                Assert.Equal("0/500", TextOf(window, "WoundedTxt"));
                // One treatment batch for each wounded type.
                Assert.Equal("2", TextOf(window, "TreatQueueTxt"));
                // The shorter batch heals first, one soldier each 7 s.
                PlayerState.UpdateState(player, null, player.UpdateTime + 14000);
                // 14 s at 7 s a soldier heals 2 of 10102, so 50 become 52, while 10101's batch has
                // not healed anyone yet.
                Assert.Equal(52, player.GetArmyInfoByArmsId(10102).Count);
                Assert.Equal(100, player.GetArmyInfoByArmsId(10101).Count);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void SoldierListShowsTheCountOfEachTypeAndACardOpensItsInfo()
        {
            // No server is needed here; the player model is set from the file.
            Ready();
            var list = Open(UiViewEnum.SoldierListView);
            const string Card = "Scroll/content/SoldierTypeBox(Clone)/SolBox/SoldierCard(Clone)";
            Assert.Equal("100", TextOf(list, Card + "/CountNum"));
            Assert.Equal("Rifleman", TextOf(list, Card + "/SoldierName"));

            Click(list, Card + "/InfoBtn");
            PlayerLoop.RunFrames(5);

            var info = _manager.GetPopupScreen();
            Assert.Equal("SoldierInfoView", info.name);
            Assert.Equal("Rifleman", TextOf(info, "NameTxt"));
            Assert.Equal("Load: 5", TextOf(info, "LoadTxt"));
        }

        [Fact]
        public void DismissingFromAHospitalRowTakesThatManyWounded()
        {
            var player = Ready();
            var hospital = Open(UiViewEnum.HospitalNewView);
            const string Row = "WoundedList/RectScrollView/content/SoldierTreatRect(Clone)";
            for (var i = 0; i < 3; i++)
            {
                Click(hospital, Row + "/BtnAddNum");
            }
            // Three clicks of the add button choose three of that row's wounded.
            Assert.Equal("3", TextOf(hospital, Row + "/TxtNumCur"));

            Click(hospital, Row + "/BtnSendAway");

            // The three are dismissed and not healed: 20 wounded become 17, the healthy 100 stay,
            // and the total drops from 30 to 27.
            Assert.Equal(17, player.MapHospitalSoldier[10101].Count);
            Assert.Equal(100, player.GetArmyInfoByArmsId(10101).Count);
            Assert.Equal("27/500", TextOf(hospital, "WoundedTxt"));
        }

        [Fact]
        public void HealingWithTooFewResourcesSpendsWhatIsHeldAndGoldForTheRest()
        {
            var player = Ready();
            // 5,000 cans minus 4,000 leaves 1,000, so the 1,500 needed shows in red.
            player.CostResource(ResourceType.Can, 4000);
            var hospital = Open(UiViewEnum.HospitalNewView);
            Click(hospital, "SelectAllToggle");
            Assert.Equal("<color=#ff0000>1.5K/1K</color>", TextOf(hospital, "ConsumeRect/CanItem/NumTxt"));

            Click(hospital, "ConsumeRect/BtnTreatNormal");

            // Each type's shortfall is priced against the whole stock: only 10102's 1,100 cans
            // are 100 short, one gold.
            Assert.Equal(0, player.GetAllResourceByResourceType(ResourceType.Can));
            // The 1,000 steel needed is within the 5,000 held, so 4,000 are left.
            Assert.Equal(4000, player.GetAllResourceByResourceType(ResourceType.Steel));
            Assert.Equal(999, player.Gold);
            // Both batches are queued even with too few cans.
            Assert.Equal(2, player.MapHospitalTreatQue.Count);
        }

        [Fact]
        public void HealingWithNothingChosenSendsNothing()
        {
            var player = Ready();
            var hospital = Open(UiViewEnum.HospitalNewView);

            Click(hospital, "ConsumeRect/BtnTreatNormal");
            Click(hospital, "ConsumeRect/BtnTreatNow");

            // With nothing chosen, neither the normal heal nor the instant heal queues anything or
            // spends cans.
            Assert.Empty(player.MapHospitalTreatQue);
            Assert.Equal(20, player.MapHospitalSoldier[10101].Count);
            Assert.Equal(5000, player.GetAllResourceByResourceType(ResourceType.Can));
        }

        [Fact]
        public void TrainingFromTheProductionWindowQueuesTheChosenCountAtItsCostAndTime()
        {
            var server = new Server(0, PlayerFile);
            server.Start();
            // The barracks view must exist in the scene for the production window it is handed to.
            var barracks = new GameObject("building_5").AddComponent<BuildingBaseModelView>();
            try
            {
                PlayerData player = Login(server);
                barracks.SetData(player.GetBuildingInfoByTypeId(201));
                _manager.Open(UiViewEnum.SoldierProductionView, new SoldierOpenData { BBmv = barracks, CurrentArmsType = ArmsType.Soldier });
                PlayerLoop.RunFrames(5);
                var window = _manager.GetWindowByName("SoldierProductionView");
                // The count starts at 50, the queue capacity; the capacity test refuses 51.
                Assert.Equal("50", TextOf(window, "DetailBox/BarCount"));

                Click(window, "DetailBox/JianBtn");
                // One click down gives 49: 49 x 100 cans = 4,900, and 49 x 20 s = 980 s =
                // 00:16:20.
                Assert.Equal("4.9K", TextOf(window, "DetailBox/Scroll/content/ResRect(Clone)/Txt"));
                Assert.Equal("00:16:20", TextOf(window, "DetailBox/TrainTimeTxt"));
                Click(window, "DetailBox/TrainBtn");

                // The queue panel shows the batch once the server's queue replaces the client's.
                var card = window.transform.Find("TrainListBox/TrainingCard");
                Assert.True(RunUntil(() => card.gameObject.activeInHierarchy));
                Assert.Equal("49", TextOf(window, "TrainListBox/TrainingCard/TrainNum"));
                // 5,000 cans minus the 4,900 paid.
                Assert.Equal(100, player.GetAllResourceByResourceType(ResourceType.Can));
                ArmyQueue queue = player.GetArmyQueueListFromBuildingUid(Barracks).Single();
                // 980 s in milliseconds.
                Assert.Equal(980000, queue.TotalTime);

                // A type still locked cannot be trained.
                SelectTrainSoldierCard.SelectSoldierAct(10102);
                PlayerLoop.RunFrames(2);
                // Arms 10102 is still locked for this player, so the train button turns off.
                Assert.False(window.transform.Find("DetailBox/TrainBtn").GetComponent<Button>().interactable);
            }
            finally
            {
                // The barracks object is destroyed even if an assertion failed.
                UnityEngine.Object.DestroyImmediate(barracks.gameObject);
                server.Stop();
            }
        }

        [Fact]
        public void TrainingPaysAtOnceAndAddsOneSoldierEachUnitTime()
        {
            var player = Ready();

            PlayerNetManager.RequestTrainArmy(10101, 10, Barracks, false);

            ArmyQueue queue = player.GetArmyQueueListFromBuildingUid(Barracks).Single();
            Assert.Equal(ArmyQueue.Types.ArmyQueueStatus.Training, queue.Status);
            Assert.Equal(200000, queue.TotalTime);
            // Paid at once for 10 soldiers: 5,000 − 10 x 100 cans and 5,000 − 10 x 50 steel;
            // 200,000 ms is 10 x 20 s.
            Assert.Equal(4000, player.GetAllResourceByResourceType(ResourceType.Can));
            Assert.Equal(4500, player.GetAllResourceByResourceType(ResourceType.Steel));

            var start = player.UpdateTime;
            PlayerState.UpdateState(player, null, start + 45000);
            // 45 s at 20 s a soldier finishes 2 of the 10, leaving 8.
            Assert.Equal(102, player.GetArmyInfoByArmsId(10101).Count);
            Assert.Equal(8, queue.LeftCount);

            PlayerState.UpdateState(player, null, start + 200000);
            Assert.Equal(110, player.GetArmyInfoByArmsId(10101).Count);
            // At 200 s all 10 are in, and the finished queue is removed.
            Assert.Empty(player.GetArmyQueueListFromBuildingUid(Barracks));
        }

        [Fact]
        public void ASecondBatchWaitsUnpaidUntilTheFirstEndsAndOnlyAWaitingOneCanBeCanceled()
        {
            var player = Ready();
            PlayerNetManager.RequestTrainArmy(10101, 10, Barracks, false);
            PlayerNetManager.RequestTrainArmy(10101, 5, Barracks, false);
            PlayerNetManager.RequestTrainArmy(10101, 5, Barracks, false);

            var queues = player.GetArmyQueueListFromBuildingUid(Barracks);
            // The first batch trains and the second waits; the third is refused, as only one can
            // wait.
            Assert.Equal(2, queues.Count);
            Assert.Equal(ArmyQueue.Types.ArmyQueueStatus.Training, queues[0].Status);
            ArmyQueue training = queues.Single(q => q.Status == ArmyQueue.Types.ArmyQueueStatus.Training);
            ArmyQueue waiting = queues.Single(q => q.Status == ArmyQueue.Types.ArmyQueueStatus.NormalWaiting);
            // Only the training batch has been paid.
            Assert.Equal(4000, player.GetAllResourceByResourceType(ResourceType.Can));

            PlayerNetManager.CancelTrainArmy(training.Id);
            PlayerNetManager.CancelTrainArmy(waiting.Id);
            // Canceling the training batch is refused, while the waiting one is removed without
            // any refund, since it was never paid.
            Assert.Same(training, player.GetArmyQueueListFromBuildingUid(Barracks).Single());
            Assert.Equal(4000, player.GetAllResourceByResourceType(ResourceType.Can));

            PlayerNetManager.RequestTrainArmy(10101, 5, Barracks, false);
            // After 200 s the first batch is done and the new waiting one begins training.
            PlayerState.UpdateState(player, null, player.UpdateTime + 200000);
            ArmyQueue next = player.GetArmyQueueListFromBuildingUid(Barracks).Single();
            Assert.Equal(ArmyQueue.Types.ArmyQueueStatus.Training, next.Status);
            Assert.Equal(110, player.GetArmyInfoByArmsId(10101).Count);
            // It is paid only when it starts: 4,000 − 5 x 100 = 3,500.
            Assert.Equal(3500, player.GetAllResourceByResourceType(ResourceType.Can));
        }

        [Fact]
        public void TrainingIsRefusedOverTheQueueCapacityWithTooFewResourcesOrWhileLocked()
        {
            var player = Ready();

            // 51 is over the capacity of 50, so nothing is queued.
            PlayerNetManager.RequestTrainArmy(10101, 51, Barracks, false);
            player.CostResource(ResourceType.Can, 4100);
            // 10 soldiers need 1,000 cans and only 900 are left after 5,000 − 4,100.
            PlayerNetManager.RequestTrainArmy(10101, 10, Barracks, false);
            PlayerNetManager.RequestTrainArmy(10102, 1, Barracks, false);

            Assert.Empty(player.GetArmyQueueListFromBuildingUid(Barracks));
            Assert.Equal(900, player.GetAllResourceByResourceType(ResourceType.Can));
        }

        private PlayerData Login(Server server)
        {
            var client = NoObjSingleton<PomeloClient>.Instance;
            var connected = false;
            Action<NetWorkState> onState = state => connected = state == NetWorkState.Connected;
            PomeloClient.NetWorkStateChangedEvent += onState;
            client.InitClient(IPAddress.Loopback.ToString(), server.Port);
            // The state handler is attached before InitClient so that the Connected change is not
            // missed, and it is removed afterwards.
            Assert.True(RunUntil(() => connected));
            PomeloClient.NetWorkStateChangedEvent -= onState;
            ResLogin login = null;
            client.Request(CmdType.ReqLogin, new ReqLogin(), data => login = ResLogin.Parser.ParseFrom(data));
            Assert.True(RunUntil(() => login != null));
            // The player info from the server's login reply goes through the same set-up as the
            // file's.
            return Ready(login.PlayerInfo);
        }

        /// <summary>
        /// Sets the player model as the login does, from the player file unless given another.
        /// </summary>
        private PlayerData Ready(ResPlayerInfo info = null)
        {
            info = info ?? PlayerInfo();
            PlayerModel.IsPlayerDataReady = true;
            var player = PlayerModel.PlayerData;
            // An earlier test's queues go before the clock is set, so that none of them runs.
            player.SetArmyQueueData(info.ArmsQueue);
            player.SetHospitalData(new PushHospital());
            // The clock is set to _now before buildings and armies are set, after the earlier
            // queues were replaced.
            PlayerState.UpdateState(player, null, _now);
            player.SetBuildingData(info.BuildingList, true);
            player.SetArmyData(info.ArmsInfo);
            player.RefreshPlayerInfo(info);
            // Only the first player info is kept whole; the resources of a later one are not read.
            player.GetPlayerInfo().Data = info.Data;
            return player;
        }

        private static ResPlayerInfo PlayerInfo()
        {
            // Parsed afresh on each call, so each caller gets its own message.
            return JsonParser.Default.Parse<ResPlayerInfo>(File.ReadAllText(PlayerFile));
        }

        private GameObject Open(UiViewEnum view)
        {
            _manager.Open(view);
            PlayerLoop.RunFrames(5);
            // Windows are looked up by the enum member's name.
            return _manager.GetWindowByName(view.ToString());
        }

        private static void Click(GameObject window, string path)
        {
            // The click command takes the full path from the hierarchy root, which PathOf builds,
            // followed by the path inside the window.
            Terminal.Execute("click " + PathOf(window.transform) + "/" + path, Console.Out);
        }

        private static string PathOf(Transform node)
        {
            // Recurses up to the root and joins the names with "/".
            return node.parent == null ? node.name : PathOf(node.parent) + "/" + node.name;
        }

        private static string TextOf(GameObject window, string path)
        {
            return window.transform.Find(path).GetComponent<Text>().text;
        }
    }
}
