/*
 * End-to-end tests of the city scene against a game server run inside the test. Each test gets its
 * own temporary prefs path, UI root and game object, then loads the city map, sets up the city
 * managers, starts a Server read from player.json, logs in and creates the city scene. Tests act
 * through Terminal "click" and "drag" commands or the PlayerNetManager calls that menus make, and
 * step frames with PlayerLoop. They then check the client model, the scene hierarchy and the
 * commands the server received. Every received command is queued in _received, and Receive<T>
 * waits for the first command of a type and parses its payload.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.View.Building;
using Assets.CustomAssets.Scripts.View.Ui.InnerCity;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using CustomAssets.Scripts.View.Ui.BuildingListView;
using GameServer;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using static Game.Tests.Frames;

namespace Game.Tests
{
    public partial class CityTests : WithTables
    {
        /// <summary>
        /// Oil well building type id: passed to CityView.CreateBuildingByTypeId, and expected back
        /// as the type in the build command and on the placed building.
        /// </summary>
        private const int OilWell = 302;
        /// <summary>
        /// Type id given to CityView.PlaceDecorationBuildingByTypeId to bring the stored decoration
        /// out of the package.
        /// </summary>
        private const int Statue = 401;
        /// <summary>
        /// A new GUID per instance gives each test its own prefs location, so saved settings never
        /// carry from one test to the next; the same path goes to Session.Begin and to
        /// Session.EndCity.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "city-tests-" + Guid.NewGuid());
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        /// <summary>
        /// Nothing is ever dequeued, so Receive returns the earliest command of a type every time,
        /// and whole-queue checks such as the single-move assertion count everything sent since the
        /// subscription.
        /// </summary>
        private readonly ConcurrentQueue<CmdWrapper> _received = new ConcurrentQueue<CmdWrapper>();
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly GameObject _game = new GameObject("Game");
        /// <summary>
        /// Last message box the city managers asked to show; the handler stores it and returns
        /// true, and tests read its Contents or confirm it through ConfirnAction.
        /// </summary>
        private MessageBoxInfo _box;

        public CityTests()
        {
            Session.Begin(_prefs, _uiRoot);
            Session.LoadCityMap();
            Session.CityManagers(_game, box => { _box = box; return true; });
            // Subscribed before Start, so no command the client sends from login onward escapes
            // the queue.
            _server.Received += _received.Enqueue;
            _server.Start();
            // Must be added before Session.Login so the login's player data goes through
            // PlayerNetManager.InitByPlayerInfo, the game's own login path.
            NetHelper.InitPlayerDataAction += PlayerNetManager.InitByPlayerInfo;
            Session.Login(_server);
            // The scene is created only once the player is logged in, and the two frames that
            // follow run its start-up before a test looks at the city.
            Start.CityScene.Create();
            PlayerLoop.RunFrames(2);
        }

        /// <summary>
        /// Tears down through Session.EndCity with the same server, prefs path and roots that the
        /// constructor used, and runs WithTables' own cleanup last.
        /// </summary>
        public override void Dispose()
        {
            Session.EndCity(_server, _prefs, _uiRoot, _game);
            base.Dispose();
        }

        [Fact]
        public void UpgradeFromTheDetailWindowSpendsResourcesFillsTheQueueAndReachesTheServer()
        {
            // Building uid 1 is the command centre throughout these tests.
            var commandCenter = CityModelView.GetBuildingBaseModelViewByUId(1);
            OpenWindow(UiViewEnum.BuildingDetailView, new BuildingDetailData { Bbmv = commandCenter, Type = BuildingDetailType.Upgrade });

            Click("UiRoot/Window/BuildingDetailView/UpgradeBox/BuildBtn");

            var notify = Receive<NotifyBuildingUpgrade>(CmdType.NotifyBuildingUpgrade);
            Assert.Equal(1, notify.BuildingId);
            // The click asks for a timed upgrade, not an instant finish.
            Assert.False(notify.IsInstantFinish);
            Assert.True(commandCenter.IsUpgrading);
            // Cans drop to 3000 from the 5000 at login, so this upgrade costs 2000. The
            // short-of-resources test shows that start: taking 4000 leaves 1000.
            Assert.Equal(3000, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Can));
            // Times are in milliseconds: 900000 is 900 seconds, the span that the item speed-up
            // test covers with three 300-second items.
            Assert.Equal(900000, commandCenter.EndTime - commandCenter.StartTime);
            // The building's ring offers the speed-up at the gold for the 600 seconds past the free 300.
            PlayerLoop.RunFrames(10);
            Assert.NotNull(GameObject.Find("SceneUI/InnerCircle_2(Clone)/Btn1/GoldObj"));
            // The same 10 gold is shown and sent in the gem speed-up test for this 900-second
            // upgrade.
            Assert.Equal("10", Text(GameObject.Find("SceneUI/InnerCircle_2(Clone)"), "Btn1/GoldTxt"));
        }

        [Fact]
        public void ClickOnABuildingOpensItsMenuWhoseUpgradeOpensTheDetailWindow()
        {
            // Clicking the building opens its ring menu, whose first button is the upgrade.
            Click("City/building_1");
            var menu = GameObject.Find("SceneUI/InnerCircle_4(Clone)");
            Assert.Equal("Upgrade", Text(menu, "Btn1/Text_Outline(Clone)"));

            Click("SceneUI/InnerCircle_4(Clone)/Btn1/Btn");

            // The window opens over several frames, so the test polls for it and then runs one
            // more frame before looking up its button.
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BuildingDetailView), 10));
            PlayerLoop.RunFrame();
            Assert.NotNull(GameObject.Find("UiRoot/Window/BuildingDetailView/UpgradeBox/BuildBtn"));
            // Opening the detail window also closes the ring.
            Assert.Null(GameObject.Find("SceneUI/InnerCircle_4(Clone)"));
        }

        [Fact]
        public void BuildingListOffersTheOilWellForItsCostAndItsBuildButtonSetsOneOnTheMap()
        {
            // Opened with 0 as its data; the first row on the second tab is the oil well.
            OpenWindow(UiViewEnum.BuildingListView, 0);
            Click("UiRoot/Window/BuildingListView/Tog2/Toggle");
            var row = GameObject.Find("UiRoot/Window/BuildingListView/Scroll/content").transform.GetChild(0).gameObject;
            Assert.Equal("Oil Well", Text(row, "NameTxt"));
            // One minute to build, the same time left that the full-queue test shows for each
            // queued oil well.
            Assert.Equal("00:01:00", Text(row, "Time/TimeTxt"));

            Click("UiRoot/Window/BuildingListView/Scroll/content/BuildingRect(Clone)/BuildBtn");

            // The build button does not place the well: it becomes the single temporary building
            // waiting on the map, and the list closes.
            Assert.Equal(OilWell, CityModelView.TempBuildingBaseModelViewDic.Values.Single().BuildingTypeId);
            Assert.False(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BuildingListView));
        }

        [Fact]
        public void NewBuildingIsPlacedBuiltForItsCostAndFinishesAtItsTime()
        {
            CityView.CreateBuildingByTypeId(OilWell);
            // Creating by type leaves the new building in the temporary set, initialised and on a
            // free spot, until it is built.
            var building = CityModelView.TempBuildingBaseModelViewDic.Values.Single();
            Assert.True(building.Init);
            Assert.True(building.CanPlace);

            Build(building);

            var notify = Receive<NotifyBuildingBuild>(CmdType.NotifyBuildingBuild);
            Assert.Equal(OilWell, notify.TypeId);
            Assert.Equal(building.XCoord, notify.Position.X);
            // Once built, it leaves its initial state and is registered under its uid.
            Assert.False(building.Init);
            Assert.Same(building, CityModelView.GetBuildingBaseModelViewByUId(building.Id));
            Assert.True(building.IsUpgrading);
            // The oil well's cost leaves 4500 of the 5000 cans at login, and 4800 steel.
            Assert.Equal(4500, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Can));
            Assert.Equal(4800, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Steel));

            // State updates take a time in the same milliseconds as EndTime. One second before the
            // end the building is still at level 0; one second after, it has finished at level 1.
            PlayerState.UpdateState(PlayerModel.PlayerData, null, building.EndTime - 1000);
            Assert.Equal(0, building.Level);
            PlayerState.UpdateState(PlayerModel.PlayerData, null, building.EndTime + 1000);
            Assert.False(building.IsUpgrading);
            Assert.Equal(1, building.Level);
        }

        [Fact]
        public void ResourceWindowFromAMissingCostShowsTheStockAndUsesAResourceItem()
        {
            // The cost row offers its shortcut only while the resource is short.
            PlayerModel.PlayerData.CostResource(ResourceType.Can, 4000);
            // With 4000 cans taken, 1000 are left, short of the 2000 that the command centre's
            // upgrade costs, so the cost row shows its shortcut button.
            OpenWindow(UiViewEnum.BuildingDetailView, new BuildingDetailData { Bbmv = CityModelView.GetBuildingBaseModelViewByUId(1), Type = BuildingDetailType.Upgrade });

            Click("UiRoot/Window/BuildingDetailView/UpgradeBox/ResourceConditionParent/ResourceRect(Clone)/Btn");
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.ResourceView), 10));
            PlayerLoop.RunFrame();
            var window = GameObject.Find("UiRoot/Window/ResourceView");
            // The window shows the 1000 cans left, in short form.
            Assert.Equal("1K", Text(window, "Bar/NumTxt"));
            Click("UiRoot/Window/ResourceView/UseBtn");

            var request = Receive<ReqUseItem>(CmdType.ReqUseItem);
            Assert.Equal(5, request.Id);
            Assert.Equal(1, request.Count);
            // The item adds 1000 cans: 1000 + 1000 = 2000.
            Assert.Equal(2000, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Can));
            Assert.Equal(1, PlayerModel.PlayerData.GetItemNumByCgfId(2001));
        }

        [Fact]
        public void UpgradeShortOfResourcesOnlyAsksForGold()
        {
            PlayerModel.PlayerData.CostResource(ResourceType.Can, 4000);
            OpenWindow(UiViewEnum.BuildingDetailView, new BuildingDetailData { Bbmv = CityModelView.GetBuildingBaseModelViewByUId(1), Type = BuildingDetailType.Upgrade });

            Click("UiRoot/Window/BuildingDetailView/UpgradeBox/BuildBtn");
            // Confirming the box that the short upgrade raised still upgrades nothing within three
            // frames: no upgrade command reaches the server, the building is not upgrading and the
            // cans stay at 1000.
            _box.ConfirnAction();
            PlayerLoop.RunFrames(3);

            Assert.Empty(_received.Where(c => c.CmdType == CmdType.NotifyBuildingUpgrade));
            Assert.False(PlayerModel.PlayerData.GetBuildingInfoById(1).IsUpgrade);
            Assert.Equal(1000, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Can));
        }

        [Fact]
        public void FullQueueListsTheQueuedBuildingsWithTimeLeftAndRefusesTheUpgrade()
        {
            // Two oil wells are built one after the other. Single holds on the second pass only
            // because building the first took it out of the temporary set.
            for (var i = 0; i < 2; i++)
            {
                CityView.CreateBuildingByTypeId(OilWell);
                Build(CityModelView.TempBuildingBaseModelViewDic.Values.Single());
            }
            // With two buildings under way, the queue counts as full.
            Assert.False(BuildingManager.CheckBuildingQueueCountVaild(PlayerModel.PlayerData));
            OpenWindow(UiViewEnum.BuildingDetailView, new BuildingDetailData { Bbmv = CityModelView.GetBuildingBaseModelViewByUId(1), Type = BuildingDetailType.Upgrade });

            var queue = GameObject.Find("UiRoot/Window/BuildingDetailView/UpgradeBox/BuildingQueueFullParent").GetComponentsInChildren<BuildingQueueFullItemView>();
            Assert.Equal(2, queue.Length);
            // Each queued oil well shows its full minute still to run.
            Assert.Contains("00:01:00", Text(queue[0].gameObject, "BuildingSpeedTimeText"));

            Click("UiRoot/Window/BuildingDetailView/UpgradeBox/BuildBtn");
            // Instead of upgrading, the full queue offers to finish the current building. The box
            // is left unconfirmed, so nothing changes.
            Assert.Equal("Complete current building now?", _box.Contents);
            Assert.False(PlayerModel.PlayerData.GetBuildingInfoById(1).IsUpgrade);
        }

        [Fact]
        public void SpeedUpWithItemsFromTheSpeedUpWindowShortensTheUpgrade()
        {
            var commandCenter = OpenTheUpgradesSpeedUp();

            Click("UiRoot/Popup/ItemSpeedUpView/UseBtn");

            // Three of the 300-second items cover the 900 seconds.
            var notify = Receive<NotifyBuildingSpeedup>(CmdType.NotifyBuildingSpeedup);
            Assert.Equal(NotifyBuildingSpeedup.Types.SpeedupCostType.TypeItem, notify.CostType);
            Assert.Equal(4, notify.ItemId);
            Assert.Equal(3, notify.Num);
            // Two of item 1004 are left, so there were five before. The area speed-up test agrees:
            // 5 − 2 = 3.
            Assert.Equal(2, PlayerModel.PlayerData.GetItemNumByCgfId(1004));
            // The window counts the same three items, though spending them left two in the stack.
            Assert.False(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.ItemSpeedUpView));
            // The items finish the upgrade: the command centre reaches level 2 and stops
            // upgrading.
            Assert.True(RunUntil(() => commandCenter.Level == 2 && !commandCenter.IsUpgrading));
        }

        [Fact]
        public void GemsFromTheSpeedUpWindowPayTheCostItShows()
        {
            OpenTheUpgradesSpeedUp();
            // Read before the click, so the price shown can be compared with the number sent.
            var shown = Text(GameObject.Find("UiRoot/Popup/ItemSpeedUpView"), "SpeedGoldTxt");

            Click("UiRoot/Popup/ItemSpeedUpView/GoldSpeedBtn");

            var notify = Receive<NotifyBuildingSpeedup>(CmdType.NotifyBuildingSpeedup);
            Assert.Equal(NotifyBuildingSpeedup.Types.SpeedupCostType.TypeRechargecurrency, notify.CostType);
            Assert.Equal("10", shown);
            Assert.Equal(10, notify.Num);
        }

        [Fact]
        public void LockedAreaIsUnlockedFromItsBoardAndShowsItsTimeLeft()
        {
            // Clicking the locked area's point opens its board on the scene UI.
            Click("City/area_2/LockPointResponser");
            PlayerLoop.RunFrame();
            // The board's object name is read at run time to build the click path.
            var board = UnityEngine.Object.FindObjectOfType<InnerCityLockBoard>();
            Click("SceneUI/" + board.name + "/UnlockBtn");

            var notify = Receive<NotifyUnlockArea>(CmdType.NotifyUnlockArea);
            Assert.Equal(2, notify.AreaId);
            Assert.False(notify.IsInstantUnlock);
            // Unlocking takes 1000 of the 5000 cans.
            Assert.Equal(4000, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Can));
            var area = CityModelView.GetLockAreaModelViewById(2);
            Assert.True(area.IsUnlocking);
            // 600000 milliseconds is ten minutes.
            Assert.Equal(600000, area.EndTime - area.StartTime);
            PlayerLoop.RunFrames(2);
            var progress = UnityEngine.Object.FindObjectOfType<InnerCityWorkList>();
            // Frames may have passed, so the timer can read a few seconds under ten minutes; the
            // pattern accepts 00:10:00 down to 00:09:50.
            Assert.Matches("^00:(10:00|09:5\\d)$", Text(progress.gameObject, "TimeTxt"));
        }

        [Fact]
        public void UnlockingAreaClickedAgainIsSpedUpWithItems()
        {
            Click("City/area_2/LockPointResponser");
            PlayerLoop.RunFrame();
            Click("SceneUI/" + UnityEngine.Object.FindObjectOfType<InnerCityLockBoard>().name + "/UnlockBtn");
            // Waits for the unlock command, so the area is already unlocking when it is clicked
            // again.
            Receive<NotifyUnlockArea>(CmdType.NotifyUnlockArea);

            // A click on an area that is unlocking opens the speed-up window instead of the board.
            Click("City/area_2/LockPointResponser");
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.ItemSpeedUpView), 10));
            PlayerLoop.RunFrame();
            // Picks the building tab, as OpenTheUpgradesSpeedUp does.
            Click("UiRoot/Popup/ItemSpeedUpView/BuildTog/Toggle");
            Click("UiRoot/Popup/ItemSpeedUpView/UseBtn");

            var notify = Receive<NotifyUnlockAreaSpeedup>(CmdType.NotifyUnlockAreaSpeedup);
            Assert.Equal(2, notify.UnlockAreaId);
            Assert.Equal(2, notify.Num);
            // 5 − 2 = 3 of item 1004 remain.
            Assert.Equal(3, PlayerModel.PlayerData.GetItemNumByCgfId(1004));
            // The two 300-second items cover the 600 seconds: the area is open.
            Assert.True(PlayerLoop.RunUntil(() => CityModelView.GetLockAreaModelViewById(2).IsUnlocked, 5));
        }

        [Fact]
        public void ResourcesAreCollectedFromAResourceBuilding()
        {
            // Uid 3 is a resource building with resources ready to collect.
            var farm = CityModelView.GetBuildingBaseModelViewByUId(3);
            Assert.True(farm.CanCollectResource);

            // What the building's menu does on "collect".
            Assert.True(PlayerNetManager.NotifyBuildingRec(farm.Id));

            Assert.Equal(3, Receive<NotifyBuildingResourceRec>(CmdType.NotifyBuildingResourceRec).BuildingId);
            // Collecting adds 600 cans to the 5000 at login.
            Assert.Equal(5600, PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Can));
            Assert.False(farm.CanCollectResource);
            // With nothing left to collect, a second call returns false.
            Assert.False(PlayerNetManager.NotifyBuildingRec(farm.Id));
        }

        [Fact]
        public void OutbuildingIsSetIntoABuildingsSlotFromTheList()
        {
            var commandCenter = CityModelView.GetBuildingBaseModelViewByUId(1);
            // Opened through the manager's OpenWindow coroutine for the command centre's slot 1;
            // three frames let it build its rows.
            Utility.UtilityStartCoroutine(CODWindowManager.Instance.OpenWindow("SubBuildingListView", new SubBuildingData { BaseModelView = commandCenter, Index = 1 }, WindowLayer.Window, WindowAni.DefaultOpen));
            PlayerLoop.RunFrames(3);
            // The row's object name is read at run time to build the click path.
            var row = UnityEngine.Object.FindObjectOfType<SubBuildRect>();

            Click("UiRoot/Window/SubBuildingListView/Scroll/content/" + row.name + "/Btn");

            var notify = Receive<NotifyOutBuildingInset>(CmdType.NotifyOutBuildingInset);
            Assert.Equal(1, notify.BuildingId);
            Assert.Equal(1, notify.IndexId);
            Assert.Equal(1, notify.OutBuildingUid);
            // Slot 1 now holds outbuilding config 501, the same one the handbook test makes.
            Assert.Equal(501, commandCenter.OutBuildingDic[1]);
        }

        [Fact]
        public void OutbuildingIsRemovedFromItsSlotForItsMaterial()
        {
            var commandCenter = CityModelView.GetBuildingBaseModelViewByUId(1);
            // What the outbuilding list does when one is chosen for the empty first slot.
            PlayerNetManager.NotifyOutBuildingInset(1, 1, 1);
            // The detail window opens on the outbuilding tab, which shows the filled slot.
            OpenWindow(UiViewEnum.BuildingDetailView, new BuildingDetailData { Bbmv = commandCenter, Type = BuildingDetailType.SubBuild });

            Click("UiRoot/Window/BuildingDetailView/AncillaryBox/Content/Rect(Clone)/SubBuildObj/DistoryBtn");
            // Removing takes two clicks: the slot's remove button, then the confirmation.
            Click("UiRoot/Window/BuildingDetailView/AncillaryBox/RemoveView/ConfirmBtn");

            var notify = Receive<NotifyOutBuildingRemove>(CmdType.NotifyOutBuildingRemove);
            Assert.Equal(1, notify.BuildingId);
            Assert.Equal(1, notify.IndexId);
            Assert.Equal(0, notify.ItemUid);
            // The slot may be either removed or set to 0; both count as empty.
            Assert.False(commandCenter.OutBuildingDic.TryGetValue(1, out var left) && left != 0);
            Assert.Null(GameObject.Find("UiRoot/Window/BuildingDetailView/AncillaryBox/Content/Rect(Clone)/SubBuildObj"));
        }

        [Fact]
        public void HandbookOpensAnOutbuildingWhoseMakeSpendsMaterialAndBreakdownGivesSomeBack()
        {
            Click("City/building_1");
            // The ring's third button opens the outbuilding handbook.
            Click("SceneUI/InnerCircle_4(Clone)/Btn3/Btn");
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.AncillaryHandbookView), 10));
            PlayerLoop.RunFrame();
            // Clicking the handbook's first entry opens the make window, and three frames let it
            // fill in.
            Click("UiRoot/Window/AncillaryHandbookView/Scroll/content/Rect(Clone)");
            PlayerLoop.RunFrames(3);
            const string make = "UiRoot/Window/AncillaryMakeView/";

            Click(make + "MakeBtn");
            var mixture = Receive<NotifyOutBuildingMixture>(CmdType.NotifyOutBuildingMixture);
            Assert.Equal(501, mixture.OutBuildingCfgId);
            Assert.Equal(1, mixture.Num);
            // 100 material less the 10 that one costs.
            Assert.Equal("90", GameObject.Find(make + "MaterialTxt").GetComponent<Text>().text);
            // The count goes from one to two; the breakdown below brings it back to one.
            Assert.Equal("2", GameObject.Find(make + "CountTxt").GetComponent<Text>().text);
            // The server's answer is the player's stack of them, now two.
            Assert.True(RunUntil(() => PlayerModel.PlayerData.GetOutBuildingInfoByUid(1)?.Count == 2));

            Click(make + "BreakdownBtn");
            Assert.Equal(1, Receive<NotifyOutBuildingBreakdown>(CmdType.NotifyOutBuildingBreakdown).OutBuildingUid);
            // Breaking one down returns 5 of the 10 material it cost: 90 + 5 = 95.
            Assert.Equal("95", GameObject.Find(make + "MaterialTxt").GetComponent<Text>().text);
            Assert.Equal("1", GameObject.Find(make + "CountTxt").GetComponent<Text>().text);
        }

        [Fact]
        public void SelectedBuildingDraggedToAFreePlaceMovesThereAndTheMoveReachesTheServer()
        {
            // The click selects the building before it is dragged.
            Click("City/building_5");
            // The drag ends over the ground where the barracks' 3x3 footprint starts at tile (20, 20).
            Terminal.Execute("drag City/building_5 21.5 0 28.5", TextWriter.Null);

            var move = Receive<NotifyBuildingMove>(CmdType.NotifyBuildingMove);
            Assert.Equal(5, move.BuildingId);
            Assert.Equal(20, move.TargetPosition.X);
            Assert.Equal(20, move.TargetPosition.Z);
            // The player model's building moves to the same tile that the command carried.
            Assert.Equal(20, PlayerModel.PlayerData.BuildingDic[5].Position.X);

            // Still selected, it is dragged onto the command centre's tiles from (11, 11), which are taken: nothing is sent.
            Terminal.Execute("drag City/building_5 12.5 0 37.5", TextWriter.Null);
            PlayerLoop.RunFrames(5);
            // Only the first move is in the whole queue, because the blocked drag sent nothing.
            Assert.Single(_received, c => c.CmdType == CmdType.NotifyBuildingMove);
            // The building shows its cannot-place marker over the taken tiles.
            Assert.NotNull(GameObject.Find("City/building_5/ArrawNewObj/CannotPlace"));
        }

        [Fact]
        public void StoredDecorationIsPlacedOnTheMapAndPickedUpAgain()
        {
            // Decoration 4 waits in the package with its object inactive.
            var decoration = CityModelView.PackageDecorationBuildingBaseModelViewDic[4];
            Assert.False(decoration.gameObject.activeSelf);

            // Placing by type takes the stored statue out onto a free spot, where it waits to be
            // placed.
            CityView.PlaceDecorationBuildingByTypeId(Statue);
            Assert.True(decoration.WaitToPlace);
            Assert.True(decoration.CanPlace);
            // Its ring's rotate turns it from the stored Down to Right.
            PlayerLoop.RunFrames(3);
            Click("SceneUI/InnerCircle_2(Clone)/Btn1/Btn");
            Assert.Equal(BuildingDirection.Right, decoration.BuildingDirection);

            // What the decoration's menu does on "place", then on "pick up".
            PlayerNetManager.NotifyDecorationBuildingPlace(decoration.Id, decoration.XCoord, decoration.YCoord, decoration.BuildingDirection);
            // The place command carries the coordinates the decoration has after the rotation.
            var place = Receive<NotifyPlaceDecorationBuilding>(CmdType.NotifyPlaceDecorationBuilding);
            Assert.Equal(decoration.XCoord, place.TargetPosition.X);
            Assert.False(decoration.WaitToPlace);
            // Placing empties the package.
            Assert.Empty(PlayerModel.PlayerData.PackageDecorationBuildingDic);

            PlayerNetManager.NotifyDecorationBuildingPickup(decoration.Id);
            Assert.Equal(4, Receive<NotifyPickUpDecorationBuilding>(CmdType.NotifyPickUpDecorationBuilding).BuildingId);
            // Picking it up marks it as picked up and hides it again.
            Assert.True(decoration.IsDecortionPickUp);
            Assert.False(decoration.gameObject.activeSelf);
        }

        // Upgrades the command center and opens the speed-up window on the building's tab.
        private BuildingBaseModelView OpenTheUpgradesSpeedUp()
        {
            PlayerNetManager.NotifyBuildingUpgrade(1, false);
            // The server answers the upgrade with the building's state; it is in before the speed-up.
            Receive<NotifyBuildingUpgrade>(CmdType.NotifyBuildingUpgrade);
            PlayerLoop.RunFrames(5);
            var commandCenter = CityModelView.GetBuildingBaseModelViewByUId(1);
            OpenWindow(UiViewEnum.BuildingDetailView, new BuildingDetailData { Bbmv = commandCenter, Type = BuildingDetailType.Upgrade });

            // For the upgrading building, the detail window's speed-up button opens the item
            // speed-up popup.
            Click("UiRoot/Window/BuildingDetailView/UpgradeBox/BuildingSpeedUpButton");
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.ItemSpeedUpView), 10));
            PlayerLoop.RunFrame();
            // The window's file cannot hold which tab starts on, so the player picks the building's.
            Click("UiRoot/Popup/ItemSpeedUpView/BuildTog/Toggle");
            return commandCenter;
        }

        // What the new building's menu does on "build".
        private static void Build(BuildingBaseModelView building)
        {
            // Every value comes from the temporary building itself, so the command matches where
            // it stands.
            PlayerNetManager.NotifyBuildingBuild(building.BuildingTypeId, building.XCoord, building.YCoord, building.BuildingDirection, false);
        }

        /// <summary>
        /// Opens through the manager, polls until the manager reports the window open, then runs
        /// one more frame before the caller looks up the window's children.
        /// </summary>
        private void OpenWindow(UiViewEnum window, object data)
        {
            CODWindowManager.Instance.Open(window, data);
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(window), 10));
            PlayerLoop.RunFrame();
        }

        /// <summary>
        /// Any output from the terminal's click fails the test here rather than at a later
        /// assertion.
        /// </summary>
        private static void Click(string path)
        {
            var screen = new StringWriter();
            Terminal.Execute("click " + path, screen);
            Assert.Equal(string.Empty, screen.ToString());
        }

        /// <summary>
        /// Finds the child by path under root; a missing child or Text component throws instead of
        /// giving null.
        /// </summary>
        private static string Text(GameObject root, string child)
        {
            return root.transform.Find(child).GetComponent<Text>().text;
        }

        /// <summary>
        /// Polls frames until a command of the type arrives, then parses the earliest one's payload
        /// with a protobuf parser that builds a new T. Commands are never taken out of the queue,
        /// so two calls for the same type return the same command.
        /// </summary>
        private T Receive<T>(CmdType cmdType) where T : IMessage<T>, new()
        {
            Assert.True(RunUntil(() => _received.Any(c => c.CmdType == cmdType)));
            var cmd = _received.First(c => c.CmdType == cmdType);
            return new MessageParser<T>(() => new T()).ParseFrom(cmd.CmdData);
        }
    }
}
