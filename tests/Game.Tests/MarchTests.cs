/*
 * Runs marches end to end against a local Server loaded from player.json. The constructor sets up
 * the session, the city map and managers, a SceneLoadManager and a WorldMap object, then logs in,
 * and Dispose ends the session and clears mails, viewport points and the scene builder hook. Tests
 * press UI buttons through Terminal click commands by hierarchy path and pump frames until the
 * model or the server matches. A sent march first appears under RequestNetManager.SimulateMarchId;
 * the tests wait until the entry under that id becomes a different object, then follow it by id
 * through MarchInfoData. Message boxes go to a callback that stores them in _box, and tests
 * confirm them through its ConfirnAction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.March;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.Model.Mail;
using GameServer;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Marches from the calls that the world's menus make, the march queue on the home screen,
    /// the marks and moving the city, against the server stand-in, whose marches move with time.
    /// </summary>
    public class MarchTests : WithTables
    {
        private const string Home = "UiRoot/GameGui/PveHomeNewView/";
        /// <summary>
        /// "(Clone)" names an instantiated cell, and GameObject.Find takes the first one that
        /// matches, which is the first march in the queue.
        /// </summary>
        private const string Cell = Home + "MarchContent/MarchQueueContent/MarchQueueCell(Clone)/";
        /// <summary>
        /// A Guid keeps each test instance's prefs folder apart.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "march-tests-" + Guid.NewGuid());
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly GameObject _game = new GameObject("Game");
        private MessageBoxInfo _box;

        public MarchTests()
        {
            Session.Begin(_prefs, _uiRoot);
            Session.LoadCityMap();
            // Each message box is kept in _box, and the callback returns true, so a test can
            // confirm the box itself.
            Session.CityManagers(_game, box => { _box = box; return true; });
            var loader = new GameObject("SceneLoadManager");
            loader.SetActive(false);
            // Mask is private, so it is set by reflection while the object is inactive, before the
            // manager starts.
            typeof(SceneLoadManager).GetField("Mask", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader.AddComponent<SceneLoadManager>(), new GameObject("Mask"));
            loader.SetActive(true);
            // The world scene's map, whose origin the map helper measures from.
            var map = new GameObject("WorldMap");
            map.SetActive(false);
            map.AddComponent<ViewportArea>();
            // The map's own transform serves as the origin that the map helper measures from.
            map.AddComponent<WorldMapModelView>().OriginTransform = map.transform;
            map.SetActive(true);
            // The server has to be listening before Login below connects to it.
            _server.Start();
            // The game's start registers these, the player's info handler with them; a handler that
            // another test's start left would fill the player twice.
            NetHelper.InitPlayerDataAction = (Action<ResPlayerInfo>)Delegate.RemoveAll(NetHelper.InitPlayerDataAction, new Action<ResPlayerInfo>(PlayerNetManager.InitByPlayerInfo));
            PlayerNetManager.RegisterEvents();
            MailManager.RegisterPushMailInfo();
            MarchManager.RegisterEvents();
            // Login comes last, so its replies and pushes find the handlers registered above.
            Session.Login(_server);
        }

        public override void Dispose()
        {
            Session.End(_server, _prefs);
            MailManager.ClearAllLocalMails();
            // The viewport points live in a singleton and would otherwise build up across tests.
            NoObjSingleton<ViewportData>.Instance.Points.Clear();
            SceneManager.SceneBuilder = null;
            // The base class's cleanup runs only after this class's own state is cleared.
            base.Dispose();
        }

        [Fact]
        public void MonsterMarchFightsComesBackAndReportsItsLoot()
        {
            // The target is four tiles along X and two along Z from the city.
            var monster = Near(4, 2);
            // The count of item 1001 before the fight, against which the loot is measured.
            var items = Count(1001);
            // The world points around the city are loaded before the formation view is opened for
            // the selected point.
            LoadViewport();
            // The monster's fight: the formation in attack mode for the selected point.
            SceneManager.SceneBuilder = ScenePvp.Build;
            NoObjSingleton<WorldMapData>.Instance.SelectedCoord = new TilePoint(monster);
            PlayerModel.PlayerData.BattleFormationType = FormationType.Attack;
            SceneLoadManager.Instance.LoadScene(SceneStateEnum.PvpFormationEnter);
            Assert.True(Wait(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.PvpFormationView)));
            PlayerLoop.RunFrames(2);
            Click("UiRoot/Window/PvpFormationView/AutoFormationBtn");

            Click("UiRoot/Window/PvpFormationView/FormationButton");

            // The formation button has already put the client's own march under the simulated id.
            var simulated = Mine(RequestNetManager.SimulateMarchId);
            Assert.Equal(MarchAction.Monster, simulated.MarchAction);
            // The entry under that id is replaced once the server's march arrives.
            Assert.True(Wait(() => Mine(simulated) != simulated));
            var march = Mine(simulated);

            // The march's TotalTime matches the time CODUtil computes between the monster's tile
            // and the city.
            Assert.Equal(CODUtil.GetMarchTimeByPoint(new TilePoint(monster), PlayerModel.PlayerData.Coord), march.TotalTime);
            Assert.True(Wait(() => Mine(march).MarchState == MarchState.Battle));
            // The fight can take longer, so this wait allows 8 seconds instead of 5.
            Assert.True(Wait(() => Mine(march).MarchState == MarchState.GoBack, 8));
            // The returning march starts from the monster's tile.
            Assert.Equal(monster, Mine(march).From);
            Assert.True(Wait(() => Mail(MailType.BattleMonster)));
            // The fight's loot adds exactly one item 1001.
            Assert.Equal(items + 1, Count(1001));

            CODWindowManager.Instance.Open(UiViewEnum.MailListView);
            PlayerLoop.RunFrames(3);
            Click("UiRoot/Window/MailListView/MonsterTog/Toggle");
            // The space in "MailMonsterReportCell 0" is why Click quotes its path.
            var report = "UiRoot/Window/MailListView/TableViewMonster/Content/MailMonsterReportCell 0/";
            Assert.Equal("Raiders", Text(report + "NameText"));
            Assert.Equal("Victory", Text(report + "BattleResultText"));
            Assert.Equal("127", Text(report + "DeadValueText"));
            // The report's scroll content holds exactly one child.
            Assert.Equal(1, Find(report + "Scroll/content").transform.childCount);
        }

        [Fact]
        public void GatheringCalledBackEarlyBringsWhatItGatheredAndItsReport()
        {
            // The field lies four tiles back along X and two along Z; the report later names it
            // "Steel Field".
            var field = Near(-4, 2);
            var steel = PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Steel);
            CODWindowManager.Instance.Open(UiViewEnum.PveHomeNewView, null, WindowLayer.GameGui);
            PlayerLoop.RunFrames(3);
            var march = StartMarch(field, MarchAction.Collect);
            Assert.True(Wait(() => Mine(march).MarchState == MarchState.Collect));
            // A full load from this field would be 1000.
            Assert.Equal(1000, Mine(march).MarchCollect.MaxValue);
            Click(Home + "QueueBtnBar/QueueBtn");
            // After a second and a half the queue cell shows the march's state.
            PlayerLoop.RunFor(1.5f);
            Assert.Equal("Gathering", Text(Cell + "PosText"));

            // The return button asks first, and the captured box's confirm action sends the march
            // home.
            Click(Cell + "ReturnButton");
            _box.ConfirnAction();

            // No frames run between the confirm and this check, so the state changes within the
            // confirm call itself.
            Assert.Equal(MarchState.GoBack, Mine(march).MarchState);
            Assert.True(Wait(() => Mail(MailType.CollectResource)));
            var gained = PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Steel) - steel;
            // Called back early, the march brings between 16 and 100 steel, far below the 1000 it
            // could hold.
            Assert.InRange(gained, 16, 100);
            CODWindowManager.Instance.Open(UiViewEnum.MailListView);
            PlayerLoop.RunFrames(3);
            Click("UiRoot/Window/MailListView/ResourceTog/Toggle");
            var report = "UiRoot/Window/MailListView/TableViewResource/Content/MailCollectionReportCell 0/";
            Assert.Equal("Steel Field", Text(report + "NameText"));
            // The report's reward figure is the same as the steel the player gained.
            Assert.Equal(gained.ToString(), Text(report + "VerticalContent/RewardItem(Clone)/ValueText"));
        }

        [Fact]
        public void QueueShowsEachMarchWithItsStateAndTimeAndSpeedsOneUp()
        {
            CODWindowManager.Instance.Open(UiViewEnum.PveHomeNewView, null, WindowLayer.GameGui);
            PlayerLoop.RunFrames(3);
            var items = Count(1001);
            // Forty tiles along Z gives a long march, so it is still on its way when the queue is
            // read.
            var far = Near(0, 40);

            var march = StartMarch(far, MarchAction.Scout);
            Click(Home + "QueueBtnBar/QueueBtn");
            Assert.Equal("Marching to (" + far.X + "," + far.Z + ")", Text(Cell + "PosText"));
            // The shown time is accepted if it is either candidate that Left gives.
            Assert.Contains(Text(Cell + "TimeText"), Left(march));

            Click(Cell + "SpeedUpButton");
            // UseBtn on the first speed-up cell spends one speed-up item on the march.
            Click("UiRoot/Popup/MarchSpeedupView/ScrollContent/MarchSpeedupCell(Clone)/UseBtn");

            Assert.True(Wait(() => Mine(march).MarchState == MarchState.GoBack));
            // Using the speed-up takes one item 1001 from the player.
            Assert.True(Wait(() => Count(1001) == items - 1));
            PlayerLoop.RunFrames(2);
            Assert.Equal("Returning", Text(Cell + "PosText"));
            // The time shown after turning back is again measured against the outbound march's
            // TotalTime.
            Assert.Contains(Text(Cell + "TimeText"), Left(march));
        }

        [Fact]
        public void RecallTurnsAMarchBackForAsLongAsItWentOut()
        {
            var march = StartMarch(Near(0, 40), MarchAction.Scout);
            // Two seconds out before the recall.
            PlayerLoop.RunFor(2);

            // The recall opens the speed-up view, and its first cell's UseBtn carries the recall
            // out.
            CommonViewUtil.MarchQueueRecall(march);
            PlayerLoop.RunFrames(3);
            Click("UiRoot/Popup/MarchSpeedupView/ScrollContent/MarchSpeedupCell(Clone)/UseBtn");

            Assert.True(Wait(() => Mine(march) != march));
            var back = Mine(march);
            Assert.Equal(MarchState.GoBack, back.MarchState);
            // The march now heads for the city's coordinate.
            Assert.Equal(PlayerModel.PlayerData.Coord.ToProto(), back.To);
            // After about 2 s out, the return should end 1.5 to 2.5 s from now by server time.
            Assert.InRange(back.EndTime - Utility.GetServerTime(), 1500, 2500);
        }

        [Fact]
        public void OnlyAGatheringMarchIsCalledBackEarly()
        {
            var sent = false;
            // The flag is set if any request the server receives is a collect-back.
            _server.Received += request => sent |= request.CmdType == CmdWrapper.Types.CmdType.ReqMarchCollectBack;
            var march = StartMarch(Near(-4, 2), MarchAction.Collect);

            // The gathering march is still going out, not gathering, when it is returned.
            PlayerNetManager.ReturnMarch(march.MarchId);

            PlayerLoop.RunFrames(10);
            // Ten frames pass with no collect-back request sent and the march still going out.
            Assert.False(sent);
            Assert.Equal(MarchState.GoOut, Mine(march).MarchState);
        }

        [Fact]
        public void AMarkWhoseNameIsClearedKeepsTheTablesName()
        {
            var mark = new CollectionMarkInfo { Coord = Near(-4, 2), Tiletype = (int)WorldPointType.PointtypeResourceSteel, Level = 1 };
            CODWindowManager.Instance.Open(UiViewEnum.CollectionMarkView, mark, WindowLayer.Popup);
            PlayerLoop.RunFrames(3);
            // An emptied name should fall back to the table's name for the tile.
            Find("UiRoot/Popup/CollectionMarkView/InputMark").GetComponent<InputField>().text = string.Empty;

            Click("UiRoot/Popup/CollectionMarkView/ComfirmBtn");

            Assert.True(Wait(() => _server.Player.CollectionMarkList.Any(m => m.Name == "Steel Field")));
        }

        [Fact]
        public void MarkIsKeptChangedAndDeletedOnTheServer()
        {
            var mark = new CollectionMarkInfo { Coord = Near(-4, 2), Tiletype = (int)WorldPointType.PointtypeResourceSteel, Level = 1 };
            CODWindowManager.Instance.Open(UiViewEnum.CollectionMarkView, mark, WindowLayer.Popup);
            PlayerLoop.RunFrames(3);
            // The input starts with the table's name for a level 1 steel tile.
            Assert.Equal("Steel Field", Find("UiRoot/Popup/CollectionMarkView/InputMark").GetComponent<InputField>().text);

            Click("UiRoot/Popup/CollectionMarkView/ComfirmBtn");

            // The list grows to two, so the player already had one mark.
            Assert.True(Wait(() => PlayerModel.PlayerData.CollectionCoordMarkList.Count == 2));
            Assert.Equal(2, _server.Player.CollectionMarkList.Single(m => m.Name == "Steel Field").PositionId);
            CODWindowManager.Instance.Open(UiViewEnum.CollectionListView, null, WindowLayer.Popup);
            PlayerLoop.RunFrames(3);
            var cell = "UiRoot/Popup/CollectionListView/Scroll/content/CollectionCell(Clone)";
            // The Terminal type command writes "Camp" into the first cell's name field, which
            // belongs to the server's first mark.
            Terminal.Execute("type \"" + cell + "/NameTxt\" Camp", TextWriter.Null);
            Assert.True(Wait(() => _server.Player.CollectionMarkList[0].Name == "Camp"));
            Click(cell + "/DeleteBtn");
            // Both the server's list and the model's list drop back to a single mark.
            Assert.True(Wait(() => _server.Player.CollectionMarkList.Count == 1 && PlayerModel.PlayerData.CollectionCoordMarkList.Count == 1));
            PlayerLoop.RunFrames(2);
            // The view is left with a single cell.
            Assert.Equal(1, Find("UiRoot/Popup/CollectionListView/Scroll/content").transform.childCount);
        }

        // The points around the city, as the world map asks for them.
        private static void LoadViewport()
        {
            var map = Find("WorldMap").GetComponent<WorldMapModelView>();
            var ready = false;
            // The handler is attached before the request, so it also catches an event raised
            // during the call.
            map.AreaDataReady += () => ready = true;
            map.UpdateAreaDataWithCenter(PlayerModel.PlayerData.Coord);
            Assert.True(Wait(() => ready));
        }

        private static TileCoordinate Near(int x, int z)
        {
            var home = PlayerModel.PlayerData.Coord;
            // The offset is in tiles from the player's city.
            return new TileCoordinate { X = home.X + x, Z = home.Z + z };
        }

        // The march that the formation's fight starts for the selected point.
        private static MarchInfo StartMarch(TileCoordinate to, MarchAction action)
        {
            RequestNetManager.StartMarch(to, action, 0, new List<RectInfo>());
            var simulated = Mine(RequestNetManager.SimulateMarchId);
            // Waits until the entry under the simulated march's id is a different object, then
            // returns that entry.
            Assert.True(Wait(() => Mine(simulated) != simulated));
            return Mine(simulated);
        }

        private static MarchInfo Mine(MarchInfo march)
        {
            return Mine(march.MarchId);
        }

        private static MarchInfo Mine(long id)
        {
            MarchInfo march;
            // TryGetValue leaves march null when no entry has that id.
            PlayerModel.PlayerData.MarchInfoData.TryGetValue(id, out march);
            return march;
        }

        // The time left that the queue shows soon after the march set out or turned back.
        private static string[] Left(MarchInfo march)
        {
            // TotalTime is cast to int before the integer division, so 30500 ms gives 30 seconds
            // and candidates of 29 and 28, covering the one or two seconds the march has already
            // run.
            var seconds = (int)march.TotalTime / 1000;
            return new[] { CommonUtils.SecondToString(seconds - 1), CommonUtils.SecondToString(seconds - 2) };
        }

        private static bool Mail(MailType type)
        {
            return MailManager.Instance.GetAllMailList().Any(mail => mail.MailType == type);
        }

        private static int Count(int itemId)
        {
            return PlayerModel.PlayerData.GetProtoItemByCfgId(itemId).Count;
        }

        /// <summary>
        /// Five seconds unless the caller gives more.
        /// </summary>
        private static bool Wait(Func<bool> condition, float seconds = 5)
        {
            return PlayerLoop.RunUntil(condition, seconds);
        }

        private static void Click(string path)
        {
            // The path is quoted so that names containing spaces stay one argument to the command.
            Terminal.Execute("click \"" + path + "\"", TextWriter.Null);
        }

        private static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }

        private static string Text(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }
    }
}
