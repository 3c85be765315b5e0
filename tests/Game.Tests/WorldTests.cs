using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.NativeCaller;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.View.Ui.World;
using Com.Albetro.Cod.Protocol;
using GameServer;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Game.Tests
{
    /// <summary>
    /// The world scene from the home screen's button, as a person reaches it through the start.
    /// </summary>
    public class WorldTests : IDisposable
    {
        private const string H = "UiRoot/GameGui/PveHomeNewView";
        /// <summary>
        /// A new GUID gives each test its own prefs folder, which Session.EndStart deletes.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "world-tests-" + Guid.NewGuid());
        /// <summary>
        /// Port 0 is passed here, and the session points the game at whatever server.Port reports.
        /// The server reads the player from player.json beside the test binaries.
        /// </summary>
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        private readonly ConcurrentQueue<CmdWrapper> _received = new ConcurrentQueue<CmdWrapper>();

        public WorldTests()
        {
            // Subscribed before BeginStart so the login's and the world's first commands are
            // captured too.
            _server.Received += _received.Enqueue;
            Session.BeginStart(_server, _prefs);
            StartTests.LoadToStartButton();
            Click("Loading/LoadingAnimator/StartBtn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("City/building_1") != null, 10));
            Click(H + "/CityChangeWorldBtnBar/CityChangeWorldBtn");
            // The headquarters' label reading "Commander" shows the building layer has its points.
            // The 20 frames after it let the rest of the map settle.
            Assert.True(Frames.RunUntil(() => Text("WorldMap/BuildingLayer/Headquater(Clone)/buildingName/nameLabel") == "Commander"));
            PlayerLoop.RunFrames(20);
        }

        public void Dispose()
        {
            // The world's own roots are destroyed along with the start's roots.
            Session.EndStart(_server, _prefs, "WorldMap", "WorldMapData", "ThreeModelToUI(Clone)");
            NoObjSingleton<ViewportData>.Instance.Points.Clear();
            typeof(NoObjSingleton<WorldMapData>).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // These statics outlive the destroyed scene and would leak the viewport's points, map
            // data and search level into the next test.
            WorldSearchView.LastChooseMonsterLevel = 0;
        }

        [Fact]
        public void TheWorldShowsTheViewportsPointsAndADragMovesTheMapAndAsksForTheNewViewport()
        {
            Assert.NotNull(GameObject.Find(H + "/MapbtnBar/Mapbtn"));
            Assert.Null(GameObject.Find(H + "/CityChangeWorldBtnBar/CityChangeWorldBtn"));
            Assert.Null(GameObject.Find("City"));
            var layer = GameObject.Find("WorldMap/BuildingLayer").transform;
            var names = Children(layer).Select(b => b.Find("buildingName/nameLabel").GetComponent<Text>().text).ToList();
            Assert.Contains("Neighbour", names);
            Assert.NotNull(layer.Find("MonsterTile(Clone)"));
            // The first viewport holds a neighbour's city, a monster camp, two resource tiles and
            // ground tiles.
            Assert.Equal(2, Children(layer).Count(b => b.name == "ResourceTile(Clone)"));
            Assert.NotEmpty(Children(GameObject.Find("WorldMap/GroundLayer").transform));

            // Dragging the camera to world position (178.7, 0, -121) moves the centre to X 137.
            Terminal.Execute("drag WorldMap/WorldCamera 178.7 0 -121", TextWriter.Null);

            Assert.Equal("137", Text(H + "/CoordX"));
            // The viewport request goes out after the move. Its data is parsed to find one whose
            // centre X is 137.
            Assert.True(Frames.RunUntil(() => _received.Any(c => c.CmdType == CmdType.NotifyViewport && NotifyViewport.Parser.ParseFrom(c.CmdData).Coord.X == 137)));
            // The camp left the new viewport, so its tile is removed.
            Assert.Null(layer.Find("MonsterTile(Clone)"));
        }

        [Fact]
        public void PushesUpdateAndDeletePoints()
        {
            var home = PlayerModel.PlayerData.Coord;
            var update = new PushViewportUpdate();
            // Adds a level 7 user city three tiles off the home point. The deletion at (+4, +2)
            // takes the camp away, as the wait for its tile to vanish shows.
            update.Point.Add(new WorldPoint { Coord = new TileCoordinate { X = home.X + 3, Z = home.Z - 3 }, Type = WorldPointType.PointtypeUser, HostUUID = 1002, PlayerMsg = new PlayerMsg { NickName = "Neighbour", CastleLevel = 7 } });
            _server.Push(CmdType.PushViewportUpdate, update);
            _server.Push(CmdType.PushViewportDel, new PushViewportDel { Coord = { new TileCoordinate { X = home.X + 4, Z = home.Z + 2 } } });

            Assert.True(Frames.RunUntil(() => GameObject.Find("WorldMap/BuildingLayer/MonsterTile(Clone)") == null));
            var levels = Children(GameObject.Find("WorldMap/BuildingLayer").transform).Select(b => b.Find("buildingName/LevelText").GetComponent<Text>().text);
            Assert.Contains("7", levels);
        }

        [Fact]
        public void TheHomeButtonRecentresOnTheCityAndTheCityButtonGoesBack()
        {
            Terminal.Execute("drag WorldMap/WorldCamera 178.7 0 -121", TextWriter.Null);

            Click("UiRoot/HomeFollow/Btn");
            // The home follow button recentres on the city at X 120.
            Assert.Equal("120", Text(H + "/CoordX"));

            var world = UnityEngine.Object.FindObjectOfType<WorldMapModelView>();
            var ready = 0;
            // Counts AreaDataReady after leaving the world. It must stay 0 even once a later
            // viewport push has been handled.
            world.AreaDataReady += () => ready++;
            Click(H + "/WorldChangeCityBtnBar/WorldChangeCityBtn");
            Assert.True(Frames.RunUntil(() => GameObject.Find("City/building_1") != null));
            Assert.Null(GameObject.Find("WorldMap"));
            Assert.NotNull(GameObject.Find(H + "/BuildBtnBar/BuildBtn"));
            Assert.Null(GameObject.Find(H + "/MapbtnBar/Mapbtn"));

            // The map left behind takes no more of the server's pushes.
            var pushed = false;
            Action<byte[]> onPush = data => pushed = true;
            // A handler of the test's own shows when the push has been handled. The count is
            // checked after that, and the handler is then removed.
            NoObjSingleton<PomeloClient>.Instance.On(CmdType.PushViewportAdd, onPush);
            _server.Push(CmdType.PushViewportAdd, new PushViewportAdd());
            Assert.True(Frames.RunUntil(() => pushed));
            NoObjSingleton<PomeloClient>.Instance.Off(CmdType.PushViewportAdd, onPush);
            Assert.Equal(0, ready);
        }

        [Fact]
        public void TheCoordinateSearchGoesToATypedCoordinateAndShowsOneOffTheMapAtItsEdge()
        {
            Click(H + "/CoordSearchBtn");
            // The search popup opens filled with the current X, 120.
            Assert.Equal("120", Text("UiRoot/Popup/CoordFindView/InputX/Text"));
            Terminal.Execute("type UiRoot/Popup/CoordFindView/InputX 150", TextWriter.Null);
            Terminal.Execute("type UiRoot/Popup/CoordFindView/InputY 100", TextWriter.Null);
            Click("UiRoot/Popup/CoordFindView/CoordGoBtn");
            Assert.Equal("150", Text(H + "/CoordX"));
            Assert.Equal("100", Text(H + "/CoordY"));

            Click(H + "/CoordSearchBtn");
            Terminal.Execute("type UiRoot/Popup/CoordFindView/InputX 2000", TextWriter.Null);
            Click("UiRoot/Popup/CoordFindView/CoordGoBtn");
            // An X of 2000 is clamped to 1500, and that centre lies across the map's border.
            Assert.Equal("1500", Text(H + "/CoordX"));
            Assert.True(WorldMapHelper.IsCrossBorder(PlayerData.CenterCoord));
        }

        [Fact]
        public void TheSearchFindsTheNearestCampOfALevelUpToThePlayersMonsterLevel()
        {
            Click(H + "/SearchBtnBar/SearchBtn");
            // The maximum level is the player's monster level, 2. Two presses of the add button
            // reach Lv.2.
            Assert.Equal("/2", Text("UiRoot/Popup/WorldSearchView/MaxLevelText"));
            Click("UiRoot/Popup/WorldSearchView/AddButton");
            Click("UiRoot/Popup/WorldSearchView/AddButton");
            Assert.Equal("Lv.2", Text("UiRoot/Popup/WorldSearchView/DragLevelText"));

            Click("UiRoot/Popup/WorldSearchView/SearchButton");

            Assert.Null(GameObject.Find("UiRoot/Popup/WorldSearchView"));
            // The search closes its popup and centres on the nearest level 2 camp, at (132, 90).
            Assert.Equal("132", Text(H + "/CoordX"));
            Assert.Equal("90", Text(H + "/CoordY"));
        }

        [Fact]
        public void APushedMonsterLevelRaisesTheSearchAndALevelWithNoCampFindsNothing()
        {
            _server.Push(CmdType.PushAttackMonsterLevel, new PushAttackMonsterLevel { Level = 3 });
            // The pushed level 3 raises the search's maximum to 3.
            Assert.True(Frames.RunUntil(() => PlayerModel.PlayerData.CurrentMonsterLevel == 3));
            Click(H + "/SearchBtnBar/SearchBtn");
            Assert.Equal("/3", Text("UiRoot/Popup/WorldSearchView/MaxLevelText"));
            Click("UiRoot/Popup/WorldSearchView/AddButton");
            Click("UiRoot/Popup/WorldSearchView/AddButton");

            Click("UiRoot/Popup/WorldSearchView/SearchButton");

            // With no camp found, the popup stays, the centre keeps X 120 and a float tip says
            // nothing was found.
            Assert.NotNull(GameObject.Find("UiRoot/Popup/WorldSearchView"));
            Assert.Equal("120", Text(H + "/CoordX"));
            Assert.Equal("Nothing found nearby", Text("Managers/MessageBox/FloatView/FloatTipText"));
        }

        [Fact]
        public void TheSmallMapMarksTheCityAndCentresOnIt()
        {
            // The camera is moved away first, so clicking the position mark has to bring it back
            // to the city.
            Terminal.Execute("drag WorldMap/WorldCamera 178.7 0 -121", TextWriter.Null);
            Click(H + "/MapbtnBar/Mapbtn");
            Assert.NotNull(GameObject.Find("UiRoot/Popup/SmallMapView/Bg/CameraCenterMark"));

            Click("UiRoot/Popup/SmallMapView/Bg/PositionMark");
            // Forty frames let the camera finish moving to the city before the coordinate is read.
            PlayerLoop.RunFrames(40);

            Assert.Null(GameObject.Find("UiRoot/Popup/SmallMapView"));
            Assert.Equal("120", Text(H + "/CoordX"));
        }

        [Fact]
        public void APointsMenuOffersItsKindsButtonsAndACampOpensItsWindow()
        {
            Click("WorldMap/BuildingLayer/MonsterTile(Clone)");
            Assert.Equal("Raiders", Text("UiRoot/Popup/MonsterInfo/Name"));
            Assert.Equal("Attack", Text("UiRoot/Popup/MonsterInfo/OnFightBtn/Text"));
            Assert.Null(GameObject.Find("UiRoot/Popup/MonsterInfo/NoAttackNotice"));
            // The camp's drop shows a count of 5m.
            Assert.Equal("5m", Text("UiRoot/Popup/MonsterInfo/Scroll/content/DropItem(Clone)/CountText"));
            Click("UiRoot/Popup/MonsterInfo/OnCloseBtn");

            Click("WorldMap/BuildingLayer/Headquater(Clone)");
            // Off the screen's middle, the map centres on the point first and the menu shows half a second later.
            PlayerLoop.RunFrames(10);
            // The player's own city offers Details, Enter and City Buffs. Another player's city
            // offers Scout, Attack and Details.
            Assert.Equal(new[] { "Details", "Enter", "City Buffs" }, MenuButtons());

            // The neighbour's city, at (123, 77).
            Terminal.Execute("click 214.77 0 -116.5", TextWriter.Null);
            PlayerLoop.RunFrames(10);
            Assert.Equal(new[] { "Scout", "Attack", "Details" }, MenuButtons());
            // Btn0 is the first button, Scout, which opens the neighbour's scout view.
            Click("UiRoot/SinglePVEUI/BuildingMenu/MenuTran/InnerCircle_3(Clone)/Btn0/Btn");
            Assert.Equal("Neighbour", Text("UiRoot/Popup/DetectView/UserName"));
        }

        [Fact]
        public void ACampAboveThePlayersMonsterLevelIsNotOfferedForAttack()
        {
            // At monster level 0 the camp is above the player's level, so the window shows a
            // notice and offers Search in place of Attack.
            PlayerModel.PlayerData.SetPlayCurrentMonsterLevel(0);

            Click("WorldMap/BuildingLayer/MonsterTile(Clone)");

            Assert.Equal("Defeat level 0 camps first", Text("UiRoot/Popup/MonsterInfo/NoAttackNotice"));
            Assert.Equal("Search", Text("UiRoot/Popup/MonsterInfo/OnFightBtn/Text"));
        }

        [Fact]
        public void TheArmyButtonListsEachTypesCount()
        {
            Click(H + "/TotalArmyBtn");

            // The army list shows 270 of type 1 and 30 of type 2.
            Assert.Equal("270", Text(H + "/TotalArmyListObj/ArmyType1/NumTxt"));
            Assert.Equal("30", Text(H + "/TotalArmyListObj/ArmyType2/NumTxt"));
        }

        [Fact]
        public void ASmallMoveKeepsTheViewportAndTheServerSendsOnlyThePointsInside()
        {
            // Counted before the drag, so that any new viewport request would show as a
            // difference.
            var asked = _received.Count(c => c.CmdType == CmdType.NotifyViewport);
            Terminal.Execute("drag WorldMap/WorldCamera 198.7 0 -121", TextWriter.Null);
            // A move to X 126 is six tiles from 120 and stays within the current viewport, so no
            // new NotifyViewport is sent.
            Assert.Equal("126", Text(H + "/CoordX"));
            Assert.Equal(asked, _received.Count(c => c.CmdType == CmdType.NotifyViewport));

            // Every point the server sent lies within 30 tiles in X and 26 in Z of (120, 80).
            var far = NoObjSingleton<ViewportData>.Instance.Points.Keys.Where(p => Math.Abs(p.X - 120) > 30 || Math.Abs(p.Z - 80) > 26);
            Assert.Empty(far);
        }

        private static string[] MenuButtons()
        {
            // Only one ring under MenuTran is active at a time, and its buttons' labels are read
            // in child order.
            var ring = Children(GameObject.Find("UiRoot/SinglePVEUI/BuildingMenu/MenuTran").transform).Single(c => c.gameObject.activeSelf);
            return Children(ring).Select(b => b.Find("Text_Outline(Clone)").GetComponent<Text>().text).ToArray();
        }

        private static System.Collections.Generic.IEnumerable<Transform> Children(Transform parent)
        {
            // Lazily yields each child by index, in the transform's order.
            return Enumerable.Range(0, parent.childCount).Select(parent.GetChild);
        }

        private static void Click(string path)
        {
            // The path goes to the terminal in quotes, and the terminal's printed output is
            // dropped.
            Terminal.Execute("click \"" + path + "\"", TextWriter.Null);
        }

        // A terminal command as a person types it, and the frames that its answer takes to show.
        internal static void Execute(string command)
        {
            Terminal.Execute(command, TextWriter.Null);
            // Ten frames give the command's result time to show on screen.
            PlayerLoop.RunFrames(10);
        }

        internal static string Text(string path)
        {
            // Returns null for a missing object, so a RunUntil polling a label keeps waiting until
            // the label exists.
            return GameObject.Find(path)?.GetComponent<Text>().text;
        }
    }
}
