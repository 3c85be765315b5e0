/*
 * Sets up a connected client against an in-process Server for each test and checks a spread of
 * screens: item use from the backpack, rank up, commission refresh, gacha draws and a settings
 * toggle. The constructor begins the session, starts the Server, connects the client and waits for
 * the Connected state, then loads into PlayerData the same player.json that is passed to the
 * Server, so both sides start from one player. Tests watch the requests the Server gets through
 * its Received event, and watch the client by polling PlayerData and the windows while frames run.
 * Dispose undoes the set-up.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.View.Ui.CommisionTaskView;
using CustomAssets.Scripts.View.Ui.GaCha;
using Google.Protobuf;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public partial class HeroMiscTests : WithTables
    {
        /// <summary>
        /// A path unique to each instance, handed to Session.Begin and Session.End, so each test
        /// gets its own.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "hero-tests-" + Guid.NewGuid());
        private readonly string _playerFile = Path.Combine(AppContext.BaseDirectory, "player.json");
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly Server _server;
        /// <summary>
        /// Null until the client raises its first state change; the constructor waits on it for
        /// Connected.
        /// </summary>
        private NetWorkState? _state;

        public HeroMiscTests()
        {
            Session.Begin(_prefs, _uiRoot);
            _uiRoot.AddComponent<VersionBranch>();
            // Port 0 lets the Server take a free port; the client then connects to whatever Port
            // it reports after Start.
            _server = new Server(0, _playerFile);
            _server.Start();
            // Subscribed before InitClient, so a Connected change raised during the connect is not
            // missed.
            PomeloClient.NetWorkStateChangedEvent += OnStateChanged;
            NoObjSingleton<PomeloClient>.Instance.InitClient(IPAddress.Loopback.ToString(), _server.Port);
            Assert.True(PlayerLoop.RunUntil(() => _state == NetWorkState.Connected, 5));
            PlayerModel.IsPlayerDataReady = true;
            // The player's state starts now, as a login sets it.
            PlayerState.UpdateState(PlayerModel.PlayerData, null, Utility.GetServerTime());
            // Parsed with the protobuf JSON parser from the file the Server was given; the
            // buildings go in first, then the rest of the player info.
            var info = ResPlayerInfo.Parser.ParseJson(File.ReadAllText(_playerFile));
            PlayerModel.PlayerData.SetBuildingData(info.BuildingList, true);
            PlayerModel.PlayerData.RefreshPlayerInfo(info);
        }

        public override void Dispose()
        {
            // The event is static, so the handler is removed here; otherwise later tests would
            // keep calling into this instance.
            UnityEngine.Object.DestroyImmediate(_uiRoot);
            PomeloClient.NetWorkStateChangedEvent -= OnStateChanged;
            Session.End(_server, _prefs);
            base.Dispose();
        }

        [Fact]
        public void UsingAResourceItemFromItsDetailReachesTheServerAndAddsTheResource()
        {
            ReqUseItem request = null;
            // Keeps the last ReqUseItem the Server receives; any other command leaves request as
            // it was.
            _server.Received += command => request = command.CmdType == CmdWrapper.Types.CmdType.ReqUseItem ? ReqUseItem.Parser.ParseFrom(command.CmdData) : request;
            // Taken before the use, so the assert below checks a gain of exactly 1000.
            var can = PlayerModel.PlayerData.Can;
            CODWindowManager.Instance.Open(UiViewEnum.BackPackView, null);
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BackPackView), 5));
            PlayerLoop.RunFrames(3);

            // The cell takes its item's id as its name; the slider starts at the whole stack of 2.
            Terminal.Execute("click UiRoot/Window/BackPackView/BagScroll/Content/ItemBar(Clone)/5/Btn", TextWriter.Null);
            // JianBtn takes the slider from 2 down to 1, so the request carries Count 1 and one of
            // the two stays in the bag.
            Terminal.Execute("click UiRoot/Window/BackPackView/Detail/ItemRect/JianBtn", TextWriter.Null);
            Terminal.Execute("click UiRoot/Window/BackPackView/Detail/ItemRect/UsdBtn", TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => request != null, 5));
            Assert.Equal(5, request.Id);
            Assert.Equal(1, request.Count);
            // Can rises by the item's 1000, and config 2001 keeps 1 left in the bag.
            Assert.Equal(can + 1000, PlayerModel.PlayerData.Can);
            Assert.Equal(1, PlayerModel.PlayerData.GetItemNumByCgfId(2001));
        }

        [Fact]
        public void RankUpReachesTheServerAndTheHeroTakesTheNewRank()
        {
            // The same rank-up as in HeroGrowthTests, checked here through the SureBtn state once
            // the new rank arrives.
            var window = Open(UiViewEnum.HeroRisingRankView, PlayerModel.PlayerData.GetHeroDataByKeyId(1));

            Terminal.Execute("click UiRoot/Window/HeroRisingRankView/SureBtn", TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.GetHeroDataByKeyId(1).Rank == 2, 5));
            // Rank 3 asks for more exploit than the player has.
            Assert.False(window.transform.Find("SureBtn").GetComponent<Button>().interactable);
        }

        [Fact]
        public void RefreshedCommissionFromTheServerTakesThePlaceOfTheOldOne()
        {
            // Every config id is set to 1 and the entity id to 1, so the refresh is seen through
            // the entity id alone changing to 2.
            var task = new CommissionInfo { EntityId = 1, CommissionConfigId = 1, CommissionHeroConfigId = 1, CommissionTimeConfigId = 1, CommissionRewardConfigId = 1, CommissionExtraRewardConfigId = 1 };
            // The related-info push goes first, empty, before the push that puts task 1 in place.
            PlayerModel.PlayerData.OnCommissionRelatedInfoUpdate(new PushCommissionRelatedInfo().ToByteArray());
            PlayerModel.PlayerData.OnCommisionInfoUpdate(new PushCommissionInfo { CommissionInfos = { task } }.ToByteArray());
            // Opened by name through the OpenWindow coroutine rather than through Open, so the
            // wait is three fixed frames and not a CheckOpenWindow poll.
            Utility.UtilityStartCoroutine(CODWindowManager.Instance.OpenWindow("CommisionTaskView", null, WindowLayer.Window, WindowAni.DefaultOpen));
            PlayerLoop.RunFrames(3);

            // The button lies under a CommisionTaskRect instance, so its full path is built with
            // PathOf for the terminal.
            var refresh = _uiRoot.GetComponentInChildren<CommisionTaskRect>().transform.Find("RefleshBtn");
            Terminal.Execute("click " + PathOf(refresh), TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.CommisionInfoData.CommissionInfos[0].EntityId == 2, 5));
            // Single makes sure the refreshed task replaced task 1 instead of being added next to
            // it.
            Assert.Single(PlayerModel.PlayerData.CommisionInfoData.CommissionInfos);
        }

        [Fact]
        public void SingleDrawReachesTheServerAndShowsItsReward()
        {
            Open(UiViewEnum.GaChaView, null);

            Terminal.Execute("click UiRoot/Window/GaChaView/Content/SingleBtn", TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.GaChaShowResultView), 5));
            PlayerLoop.RunFrames(3);
            var result = CODWindowManager.Instance.GetWindowByName("GaChaShowResultView");
            var names = result.GetComponentsInChildren<GaChaItemCard>().Select(card => card.transform.Find("NameTxt").GetComponent<Text>().text);
            // Assert.Single with a value passes when exactly one card's name equals the localised
            // Item_Name_1001; other cards may carry other names.
            Assert.Single(names, LangUtil.GetString("Item_Name_1001"));
        }

        [Fact]
        public void DrawThePlayerCannotPayForNeverReachesTheServer()
        {
            // Added so that a message box the window raises for the missing diamonds has a manager
            // on the UI root.
            _uiRoot.AddComponent<MessageBoxManager>();
            // Removes the Diamond entry entirely; First throws if the player file has none.
            PlayerModel.PlayerData.GetPlayerInfo().Data.Resources.Remove(PlayerModel.PlayerData.GetPlayerInfo().Data.Resources.First(r => r.Type == ResourceType.Diamond));
            var draws = 0;
            // Counts only ReqItemLottery; any other request adds 0.
            _server.Received += request => draws += request.CmdType == CmdWrapper.Types.CmdType.ReqItemLottery ? 1 : 0;
            Open(UiViewEnum.GaChaView, null);

            Terminal.Execute("click UiRoot/Window/GaChaView/Content/SingleBtn", TextWriter.Null);

            // Ten frames rather than RunUntil, because the expectation is that no request ever
            // arrives.
            PlayerLoop.RunFrames(10);
            Assert.Equal(0, draws);
            Assert.False(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.GaChaShowResultView));
        }

        [Fact]
        public void MusicToggleIsSavedInPlayerPrefs()
        {
            Open(UiViewEnum.SettingOptions, null);

            Terminal.Execute("click UiRoot/Window/SettingOptions/MusicToggle/Toggle", TextWriter.Null);

            // Read straight after the click with no frames run, so the toggle must save 1 under
            // PlayerBGMusicFlag in the same frame.
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerBGMusicFlag"));
        }

        private static GameObject Open(UiViewEnum window, object data)
        {
            CODWindowManager.Instance.Open(window, data);
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(window), 5));
            PlayerLoop.RunFrames(3);
            return CODWindowManager.Instance.GetWindowByName(window.ToString());
        }

        private static string PathOf(Transform transform)
        {
            // Walks up to the scene root, so a button under the window yields a path such as
            // UiRoot/Window/CommisionTaskView/…/RefleshBtn, which the terminal's click can find.
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }

        private void OnStateChanged(NetWorkState state)
        {
            // Keeps only the latest state; the constructor's wait for Connected reads it between
            // frames.
            _state = state;
        }
    }
}
