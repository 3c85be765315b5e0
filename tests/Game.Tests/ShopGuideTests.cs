using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using GameServer;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Game.Tests
{
    /// <summary>
    /// The shop, soldier level info, a locked area's info, the guide, the debug menu and gift money,
    /// from the start's city screen.
    /// </summary>
    public class ShopGuideTests : IDisposable
    {
        private const string Home = "UiRoot/GameGui/PveHomeNewView";
        private const string Shop = "UiRoot/Window/ItemShopView";
        private const string Guide = "UiRoot/Guide/ForceGuideView";
        private const string Menu = "DebugMenu/DebugMenuController";
        private const string GiftMoney = "UiRoot/Popup/ActivityGiftMoneyView";
        private readonly StartTests _start = new StartTests();
        /// <summary>
        /// A concurrent queue lets Received enqueue from whatever thread raises it while a test
        /// reads it. Tests only search it with Contains, so order is never relied on.
        /// </summary>
        private readonly ConcurrentQueue<CmdWrapper> _received = new ConcurrentQueue<CmdWrapper>();

        public ShopGuideTests()
        {
            // Subscribed before any test step runs, so commands sent while loading and entering
            // the city are captured too.
            _start.Server.Received += _received.Enqueue;
        }

        public void Dispose()
        {
            // Ends the StartTests session, which owns the server and the scene, so the next test
            // starts from nothing.
            _start.Dispose();
        }

        [Fact]
        public void TheHomesShopButtonOpensTheServersShopWhoseRefreshCountsDown()
        {
            // With the guide reported as done, no guide view should appear, which the next line
            // checks.
            EnterCity(ShopGuideRequests.GuideDone);
            Assert.Null(GameObject.Find(Guide));

            Click(Home + "/ShopBtn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(Shop) != null, 5));
            // Two more frames let the shop fill its scroll content before its cells are counted.
            PlayerLoop.RunFrames(2);
            Assert.Equal(2, GameObject.Find(Shop + "/ScrollContent").transform.childCount);
            Assert.Equal("100", Text(Shop + "/ScrollContent/ShopCell(Clone)/CostText"));
            Assert.Equal("5", Text(Shop + "/RefrshRemainingCount"));

            Click(Shop + "/RefrshButton");
            // The count drops from 5 to 4 only after the server answers, so the wait and the
            // queued ReqShopRefresh check both ends of one refresh.
            Assert.True(PlayerLoop.RunUntil(() => Text(Shop + "/RefrshRemainingCount") == "4", 5));
            Assert.Contains(_received, cmd => cmd.CmdType == CmdType.ReqShopRefresh);
        }

        [Fact]
        public void ARefreshTakesTheServersShopWholeCostsMoreEveryTwoAndStopsAtTheLimit()
        {
            EnterCity(ShopGuideRequests.GuideDone);
            Click(Home + "/ShopBtn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(Shop) != null, 5));
            // A local item at position 9 that the server does not have. After the refresh the keys
            // are exactly 1 and 2, so the refresh replaced the whole dictionary rather than
            // merging into it.
            PlayerModel.PlayerData.PlayerShopItems[9] = new ProtoShopItem { Position = 9 };

            Click(Shop + "/RefrshButton");
            Assert.True(PlayerLoop.RunUntil(() => Text(Shop + "/RefrshRemainingCount") == "4", 5));
            Assert.Equal(new[] { 1, 2 }, PlayerModel.PlayerData.PlayerShopItems.Keys.OrderBy(k => k));
            // The cost shown after the first refresh is 20, and after the second it is 40.
            Assert.Equal("20", Text(Shop + "/RefreshCostText"));
            Click(Shop + "/RefrshButton");
            Assert.True(PlayerLoop.RunUntil(() => Text(Shop + "/RefrshRemainingCount") == "3", 5));
            Assert.Equal("40", Text(Shop + "/RefreshCostText"));

            // The refresh count is set directly and the change event fired, with no server round
            // trip. Five used out of five leaves 0, and the button is turned off.
            PlayerModel.PlayerData.PlayerShopRefreshNum = 5;
            EventHelper.ShopRefreshInfoChanged();
            // No frames are run before these checks, so the event handler must update the view at
            // once.
            Assert.Equal("0", Text(Shop + "/RefrshRemainingCount"));
            Assert.False(GameObject.Find(Shop + "/RefrshButton").GetComponent<Button>().interactable);
        }

        [Fact]
        public void TheBarracksInfoButtonShowsTheSoldiersAttackAndArmorTypes()
        {
            EnterCity(ShopGuideRequests.GuideDone);
            // building_5 is the barracks. Its ring menu is InnerCircle_3, and Btn0 is the ring's
            // first button.
            Click("City/building_5");
            Click("SceneUI/InnerCircle_3(Clone)/Btn0/Btn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UiRoot/Window/SoldierProductionView") != null, 5));
            Click("UiRoot/Window/SoldierProductionView/InfoBtn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UiRoot/Window/SoldierLevelInfoView") != null, 5));
            // Two frames let the info view fill its labels, whose texts come from the loaded
            // tables.
            PlayerLoop.RunFrames(2);

            Assert.Equal("Attack type", Text("UiRoot/Window/SoldierLevelInfoView/LblAttack"));
            Assert.Equal("Light", Text("UiRoot/Window/SoldierLevelInfoView/TxtAttack"));
            Assert.Equal("100", Text("UiRoot/Window/SoldierLevelInfoView/Props/TxtLife"));
        }

        [Fact]
        public void ALockedAreaThatCannotBeUnlockedYetShowsTheBuildingItNeeds()
        {
            EnterCity(ShopGuideRequests.GuideDone);
            // Clicking area_3's lock point opens its unlock info, which names the building and
            // level that the area needs.
            Click("City/area_3/LockPointResponser");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UiRoot/Window/InnerCityUnlockInfoView") != null, 5));
            PlayerLoop.RunFrames(2);

            Assert.Equal("Command Center", Text("UiRoot/Window/InnerCityUnlockInfoView/BuildNameTxt"));
            Assert.Equal("1", Text("UiRoot/Window/InnerCityUnlockInfoView/BuildLevelTxt"));
            Click("UiRoot/Window/InnerCityUnlockInfoView/CloseBtn");
            // Checked with no frames in between, so the close button must destroy the window
            // immediately.
            Assert.Null(GameObject.Find("UiRoot/Window/InnerCityUnlockInfoView"));
        }

        [Fact]
        public void ANewPlayersGuideGoesStepByStepToTheBuildButtonAndTheServerKeepsItDone()
        {
            // Guide id 0 means no guide group is done, so the guide starts from its welcome step.
            EnterCity(0);
            Assert.True(PlayerLoop.RunUntil(() => GuideText() == "Welcome, Commander! This city is yours to build.", 5));

            Click(Guide + "/ClickBtn");
            Assert.True(PlayerLoop.RunUntil(() => GuideText() == "Tap Build to raise a new building.", 5));
            // At this step the guide's own button is gone, so the player must press the real build
            // button on the home view.
            Assert.Null(GameObject.Find(Guide + "/ClickBtn"));
            Click(Home + "/BuildBtnBar/BuildBtn");
            Assert.True(PlayerLoop.RunUntil(() => GuideText() == "Pick a building from the list and place it in the city.", 5));
            Click(Guide + "/ClickBtn");

            // The server's guide id becomes 1 only after the last step, so the progress is kept on
            // the server and not just on the screen.
            Assert.True(PlayerLoop.RunUntil(() => _start.Server.ShopGuide.GuideId == 1, 5));
            Assert.Null(GameObject.Find(Guide));
        }

        [Fact]
        public void SkipEndsTheGuideUntilTheDebugMenuResetsTheFirstLogin()
        {
            EnterCity(0);
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(Guide) != null, 5));

            Click(Guide + "/SkipBtn");

            // Skipping stores 98 as the server's guide id. Two frames then let the guide view go.
            Assert.True(PlayerLoop.RunUntil(() => _start.Server.ShopGuide.GuideId == 98, 5));
            PlayerLoop.RunFrames(2);
            Assert.Null(GameObject.Find(Guide));

            // The guide starts again from the state of the login.
            Click(Menu + "/MainMenu/ResetFirstLoginButton");
            Assert.True(PlayerLoop.RunUntil(() => GuideText() == "Welcome, Commander! This city is yours to build.", 5));
        }

        [Fact]
        public void AGroupSkippedAtItsFirstStepGivesWayToTheNextGroup()
        {
            // Guide id 1 marks group 1 as done. The tables are loaded by LoadToStartButton, and
            // the groups are replaced after that but before the start click, so the city reads the
            // edited groups.
            _start.Server.ShopGuide.GuideId = 1;
            StartTests.LoadToStartButton();
            var groups = (Dictionary<int, List<Guide>>)typeof(GdsGuide).GetField("_groups", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GdsManager.Instance.GetGds<GdsGuide>());
            // Group 2 is skipped by a player who has Harper.
            groups[2] = new List<Guide> { new Guide { Id = 4, GroupId = 2, StringId = "Guide_Text_3", SkipFunc = "HaveHero", SkipFuncParam = "101_1" } };
            // Group 3 reuses Guide_Text_1, the welcome text. When that text shows, group 3 has run
            // in place of the skipped group 2.
            groups[3] = new List<Guide> { new Guide { Id = 5, GroupId = 3, StringId = "Guide_Text_1" } };

            Click("Loading/LoadingAnimator/StartBtn");

            // A longer bound than the others, since entering the city and then the guide both
            // happen inside this one wait.
            Assert.True(PlayerLoop.RunUntil(() => GuideText() == "Welcome, Commander! This city is yours to build.", 10));
        }

        [Fact]
        public void TheDebugMenuShowsInADebugBuildOpensItsPagesAndCloses()
        {
            EnterCity(ShopGuideRequests.GuideDone);
            // The debug menu is active only in a debug build, which the session's start gives.
            Assert.True(GameObject.Find(Menu).activeSelf);

            // The first generated menu item opens the Support page in place of the main menu.
            Click(Menu + "/MainMenu/ButtonsParent/DebugMenuItemButton(Clone)");
            Assert.NotNull(GameObject.Find(Menu + "/Support"));
            Assert.Null(GameObject.Find(Menu + "/MainMenu"));

            Click(Menu + "/CloseButton");
            Assert.Null(GameObject.Find(Menu));
        }

        [Fact]
        public void GiftMoneyOpensFromTheDebugMenuSignsInByShortNameAndReopensFromTheHome()
        {
            EnterCity(ShopGuideRequests.GuideDone);
            Click(Menu + "/MainMenu/BtnOpenGiftMoney");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(GiftMoney + "/TxtDesc") != null, 5));
            // Only leading and trailing line breaks are trimmed. The spaces after each name are
            // part of the expected text.
            Assert.Equal("Commander  Ally  ", Text(GiftMoney + "/TxtDesc").Trim('\n', '\r'));

            // Types the short name into the code field. The typed name is lower case, and the tip
            // then shows it upper case, inside brackets.
            Terminal.Execute("type " + GiftMoney + "/IptCodeName cmd", TextWriter.Null);
            Click(GiftMoney + "/BtnSure");
            Assert.True(PlayerLoop.RunUntil(() => Text(GiftMoney + "/TxtTips").Contains("[CMD]"), 5));
            // Once signed in, the sure button is gone, so the same member cannot sign in twice.
            Assert.Null(GameObject.Find(GiftMoney + "/BtnSure"));

            Click(GiftMoney + "/BackBtn");
            // The home view's activity entrance reopens the same window after it has been closed.
            Click(Home + "/ActivityRoot/GiftMoneyEntrance(Clone)/TsEntranceRoot/EntranceBtn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(GiftMoney) != null, 5));
        }

        [Fact]
        public void InTheVotingPhaseASignedMemberVotesAfterConfirming()
        {
            EnterCity(ShopGuideRequests.GuideDone);
            Click(Menu + "/MainMenu/BtnOpenGiftMoney");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(GiftMoney + "/IptCodeName") != null, 5));
            Terminal.Execute("type " + GiftMoney + "/IptCodeName cmd", TextWriter.Null);
            Click(GiftMoney + "/BtnSure");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(GiftMoney + "/BtnSure") == null, 5));
            MessageBoxInfo box = null;
            var shown = new List<string>();
            // Replaces the message box handler so the test keeps the last box shown and the text
            // of every box.
            MessageBoxManager.Instance.SetHandleFun(tip => true, info => { box = info; shown.Add(info.Contents); return true; }, () => true);

            // The server's activity moves on to voting.
            var voting = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).Clone();
            voting.State = 2;
            // The pushed activity in voting state brings the sure button back, now for a vote.
            _start.Server.Push(CmdType.ResGiftMoneyActivity, new ResGiftMoneyActivity { Activities = voting });
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(GiftMoney + "/BtnSure") != null, 5));
            Terminal.Execute("type " + GiftMoney + "/IptCodeName ally", TextWriter.Null);
            Click(GiftMoney + "/BtnSure");
            // Confirms the box raised by the vote click by invoking its action, as pressing OK
            // would.
            box.ConfirnAction();

            // The tip names the voted member's short name in upper case, and a ReqGmactivityVote
            // command has reached the server.
            Assert.True(PlayerLoop.RunUntil(() => Text(GiftMoney + "/TxtTips") == "已投票:ALLY", 5));
            Assert.Contains(_received, cmd => cmd.CmdType == CmdType.ReqGmactivityVote);
            // A vote in the voting phase is not told that the activity has ended.
            Assert.DoesNotContain(shown, text => text.Contains("活动已经结束"));
        }

        [Fact]
        public void SigningInWithAShortNameOfNoMemberIsRefused()
        {
            EnterCity(ShopGuideRequests.GuideDone);
            Click(Menu + "/MainMenu/BtnOpenGiftMoney");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(GiftMoney + "/IptCodeName") != null, 5));

            MessageBoxInfo box = null;
            // Keeps the box so the test can read the server's refusal once it arrives.
            MessageBoxManager.Instance.SetHandleFun(tip => true, info => { box = info; return true; }, () => true);

            Terminal.Execute("type " + GiftMoney + "/IptCodeName nobody", TextWriter.Null);
            Click(GiftMoney + "/BtnSure");

            // Error 2: a wrong short name.
            Assert.True(PlayerLoop.RunUntil(() => box != null, 5));
            // Only the end of the message is checked, the part that names the wrong short name.
            Assert.EndsWith("简称错误", box.Contents);
            // The sure button stays, so the player can type another name and try again.
            Assert.NotNull(GameObject.Find(GiftMoney + "/BtnSure"));
        }

        /// <summary>
        /// Waits for both the home view and building_5 so that later clicks on either never meet a
        /// half-built city. The bound of 10 covers the whole scene load.
        /// </summary>
        private void EnterCity(int guideId)
        {
            _start.Server.ShopGuide.GuideId = guideId;
            StartTests.LoadToStartButton();
            Click("Loading/LoadingAnimator/StartBtn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(Home) != null && GameObject.Find("City/building_5") != null, 10));
        }

        /// <summary>
        /// Returns null while the guide view or its text is absent, so a RunUntil polling it keeps
        /// waiting instead of throwing.
        /// </summary>
        private static string GuideText()
        {
            var text = GameObject.Find(Guide + "/NoNPCContentBox/NoNPCContentTxt");
            return text == null ? null : text.GetComponent<Text>().text;
        }

        private static void Click(string path)
        {
            // The path goes to the terminal unquoted, and the terminal's printed output is
            // dropped.
            Terminal.Execute("click " + path, TextWriter.Null);
        }

        private static string Text(string path)
        {
            // GameObject.Find gives null for a missing path, so this throws. Tests only call it
            // once the object's presence has already been awaited.
            return GameObject.Find(path).GetComponent<Text>().text;
        }
    }
}
