/*
 * Part of the PvpTests class, covering the PvP formation board, the battle HUD and the result
 * screen, plus replaying a mailed battle report. OpenFormation resets the player info but keeps
 * the heroes, adds a ForceGuideManager, sets the formation type and loads the formation scene. It
 * returns the board once the formation view is open. The formation tests then drag or click
 * through the terminal and read the board's list, while the battle tests run Battle(7) through
 * StartBattle. Tests that open sockets disconnect the client and stop their listener in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.View.UiManager;
using BattleLogic;
using BattleLogic.Model;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Model.Mail;
using CustomAssets.Scripts.View.Formation;
using GameServer;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Game.Tests
{
    /// <summary>
    /// The formation, HUD and result screens, which build once the forced guide's manager does.
    /// </summary>
    public partial class PvpTests
    {
        /// <summary>
        /// Ends with a slash so the control names can be appended directly.
        /// </summary>
        private const string FormationWindow = "UiRoot/Window/PvpFormationView/";

        [Fact]
        public void HeroDraggedFromTheListOntoASlotStandsThere()
        {
            var board = OpenFormation(FormationType.Defend);

            // The slot in column 3 of line 2 lies at (27.9 * 3, 0, 24.1 * 2) on the board.
            Terminal.Execute("drag " + FormationWindow + "Scroll/content/FormationRect(Clone) 83.7 0 48.2", TextWriter.Null);

            var rect = Assert.Single(board.GetListData());
            Assert.Equal(Formation.VectorToPosition(3, 2), rect.Position);
            Assert.StartsWith("1<", GameObject.Find(FormationWindow + "HeroCountTxt").GetComponent<Text>().text);
        }

        [Fact]
        public void FormationPlacesTheHeroesWithTheirSoldiersAndSavesThem()
        {
            // The listener lets the test read what the client sends when the formation is saved.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                var connected = false;
                // The handler is added to a static event and records whether any state change
                // reported Connected.
                PomeloClient.NetWorkStateChangedEvent += state => connected |= state == NetWorkState.Connected;
                NoObjSingleton<PomeloClient>.Instance.InitClient(IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port);
                var stream = server.AcceptTcpClient().GetStream();
                Assert.True(PlayerLoop.RunUntil(() => connected, 5));
                // The defence formation: its preset is type 2 at index 0.
                var board = OpenFormation(FormationType.Defend);

                Terminal.Execute("click " + FormationWindow + "AutoFormationBtn", TextWriter.Null);
                Terminal.Execute("click " + FormationWindow + "FormationButton", TextWriter.Null);

                var placed = board.GetListData().ToDictionary(rect => rect.HeroId, rect => rect.Position);
                Assert.Equal(Formation.VectorToPosition(3, 2), placed[1]);
                Assert.Equal(Formation.VectorToPosition(4, 2), placed[2]);
                Assert.Equal(2, PlayerModel.PlayerData.GetFormationByIdAndType(0, 2).RectInfos.Count);
                // Saving sends a formation-change notice whose cells equal the board's.
                var notify = CmdWrapper.Parser.ParseDelimitedFrom(stream);
                Assert.Equal(CmdType.NotifyFormationChange, notify.CmdType);
                Assert.Equal(board.GetListData(), NotifyFormationChange.Parser.ParseFrom(notify.CmdData).RectInfoList.RectInfos);
            }
            finally
            {
                NoObjSingleton<PomeloClient>.Instance.Disconnect();
                server.Stop();
            }
        }

        [Fact]
        public void TheFormationSettingStartsFromItsFirstPresetAndSavesItsChange()
        {
            var board = OpenFormation(FormationType.Setting);

            Terminal.Execute("click " + FormationWindow + "AutoFormationBtn", TextWriter.Null);
            // After auto formation, the save button is enabled. Saving writes the board's two
            // cells into preset id 0 of type 1.
            Assert.True(GameObject.Find(FormationWindow + "FormationButton").GetComponent<Button>().interactable);
            Terminal.Execute("click " + FormationWindow + "FormationButton", TextWriter.Null);

            Assert.Equal(board.GetListData(), PlayerModel.PlayerData.GetFormationByIdAndType(0, 1).RectInfos);
            Assert.Equal(2, board.GetListData().Count);
        }

        [Fact]
        public void BoardTakesNoMoreHeroesThanTheLevelAllowsAndPlanesOnlyInTheFrontRow()
        {
            // A third hero, with key 3, is added, so the player holds more heroes than the level
            // allows.
            PlayerModel.PlayerData.HeroData.Add(new ProtoHero { TypeId = 101, KeyId = 3, Level = 1, Rank = 1, ArmsId = 10102, ArmsNum = 300 });
            var board = OpenFormation(FormationType.Defend);
            var tank = PlayerModel.PlayerData.GetHeroDataByKeyId(2);

            Assert.False(board.AddHeroInRect(tank, Formation.VectorToPosition(0, 2)));
            Assert.True(board.AddHeroInRect(tank, Formation.VectorToPosition(4, 2)));
            Assert.False(board.AddHeroInRect(PlayerModel.PlayerData.GetHeroDataByKeyId(1), Formation.VectorToPosition(4, 2)));

            // The player's level leads two heroes: auto formation places one more.
            Terminal.Execute("click " + FormationWindow + "AutoFormationBtn", TextWriter.Null);
            Assert.Equal(2, board.GetListData().Count);
        }

        [Fact]
        public void HudShowsEachSidesHeroesTheirTroopsLeftAndWhoKilledWhom()
        {
            new GameObject("ForceGuideManager").AddComponent<ForceGuideManager>();
            var service = StartBattle(Battle(7));
            // The troops are listed before the battle runs, so the list still holds those that die
            // later.
            var armies = service.BattleManager.AliveTroops.Values.ToList();

            // Frames run for up to 60 seconds until a troop dies. One more frame lets the HUD show
            // it.
            Assert.True(PlayerLoop.RunUntil(() => service.BattleManager.DeadTroops.Count > 0, 60));
            PlayerLoop.RunFrame();

            var hud = CODWindowManager.Instance.GetWindowByName("PvpHudView").transform;
            Assert.Equal(2, hud.Find("LeftContent").childCount);
            Assert.Equal(2, hud.Find("RightContent").childCount);
            Assert.Equal(service.BattleManager.DeadTroops.Count, hud.Find("HeroKillContent").childCount);
            var red = armies.Where(army => army.Side == BattleSide.Red).ToList();
            // The team text is the red troops' remaining sizes over their starting sizes, summed
            // across those troops.
            Assert.Equal(red.Sum(army => army.RtData.Size) + "/" + red.Sum(army => army.Data.Size), hud.Find("TeamHpText").GetComponent<Text>().text);
        }

        [Fact]
        public void ResultShowsTheReportOfTheBattleAsTheLogicComputedIt()
        {
            new GameObject("ForceGuideManager").AddComponent<ForceGuideManager>();
            var battle = Battle(7);
            // A separate BattleService runs the same battle alone to give the expected winner,
            // loser and losses.
            var expected = new BattleService(GdsManager.Instance);
            expected.InitWithProtobuf(battle);
            expected.RunStandalone();
            var winner = expected.ResultData.WinerInfo;
            var loser = expected.ResultData.LoserInfo;
            // The report that the server mails for the battle, whose replay this is.
            var report = new FightReport { BattleId = 1 };
            // The player is the attacker in the report either way. IsWin follows whichever side
            // matches the player's id.
            report.AttPlayer.Add(Fighter(winner.EntityId == PlayerModel.PlayerData.Id ? winner : loser, winner.EntityId == PlayerModel.PlayerData.Id));
            report.DefPlayer.Add(Fighter(winner.EntityId != PlayerModel.PlayerData.Id ? winner : loser, winner.EntityId != PlayerModel.PlayerData.Id));
            var mail = new ProtoMailInfo { MailType = MailType.BattlePlayer, Content = report.ToByteString() };
            mail.ParseContent();
            // The result screen reads this mail. It is cleared at the end, so the mail does not
            // reach later tests.
            NoObjSingleton<WorldMapData>.Instance.CurrentMailData = mail;

            StartBattle(battle);

            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.PvpEndResultView), 60));
            PlayerLoop.RunFrames(2);
            var result = CODWindowManager.Instance.GetWindowByName("PvpEndResultView").transform;
            var own = winner.EntityId == PlayerModel.PlayerData.Id ? winner : loser;
            // The title key depends on whether the player won. The loss text is the sum of the
            // player's army losses.
            Assert.Equal(LangUtil.GetString(winner.EntityId == PlayerModel.PlayerData.Id ? "UI_Mail_Detail_Title_Assault_Win" : "UI_Mail_Detail_Title_Assault_Defeated"), result.Find("ResultText").GetComponent<Text>().text);
            Assert.Equal(own.BattleDamage.Sum(army => army.Loss).ToString(), result.Find("BattleMailPlayer1/LossTxt").GetComponent<Text>().text);
            NoObjSingleton<WorldMapData>.Instance.CurrentMailData = null;
        }

        [Fact]
        public void ReportMailOfTheServersBattleReplaysItInThePvpScene()
        {
            var server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
            server.Start();
            try
            {
                var connected = false;
                PomeloClient.NetWorkStateChangedEvent += state => connected |= state == NetWorkState.Connected;
                // Unlike the formation test, this one connects to a full server, which answers the
                // mail request with its battle report.
                NoObjSingleton<PomeloClient>.Instance.InitClient(IPAddress.Loopback.ToString(), server.Port);
                Assert.True(PlayerLoop.RunUntil(() => connected, 5));
                new GameObject("ForceGuideManager").AddComponent<ForceGuideManager>();
                MailManager.RegisterPushMailInfo();
                // Mails that another test's login received stay in the manager; the server's report is the only one here.
                MailManager.ClearAllLocalMails();

                MailManager.Instance.SendBigestMailId();
                Assert.True(PlayerLoop.RunUntil(() => MailManager.Instance.GetAllMailList().Count == 1, 5));
                CODWindowManager.Instance.Open(UiViewEnum.MailListView);
                PlayerLoop.RunFrames(3);
                Terminal.Execute("click \"UiRoot/Window/MailListView/TableView/Content/MailListCell 0/TouchButton\"", TextWriter.Null);
                PlayerLoop.RunFrames(3);
                // The report's replay button loads the PvP scene with the mailed battle.
                Terminal.Execute("click UiRoot/Window/BattleReportView/BackPlayButton", TextWriter.Null);

                Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.PvpStartTipsView), 10));
                var battle = NoObjSingleton<WorldMapData>.Instance.CurrentPvpData;
                // The battle's id matches the mail's report. The scene has one ArmyNode for each
                // army config on both sides.
                Assert.Equal(MailManager.Instance.GetAllMailList()[0].BattleContent.BattleId, battle.BattleId);
                Assert.Equal(battle.ActiveConfig.Concat(battle.PassiveConfig).Sum(side => side.PvpArmyConfig.Count), UnityEngine.Object.FindObjectsOfType<ArmyNode>().Length);
            }
            finally
            {
                NoObjSingleton<PomeloClient>.Instance.Disconnect();
                server.Stop();
                // Mails and mail data are cleared even on failure, so later tests do not see this
                // report.
                MailManager.ClearAllLocalMails();
                NoObjSingleton<WorldMapData>.Instance.CurrentMailData = null;
            }
        }

        /// <summary>
        /// Builds a report's side from the standalone result. Each army's Total, Loss and Kill
        /// become Invovled, Dead and Kill.
        /// </summary>
        private static FightReport.Types.FightPlayer Fighter(PvpUploadInfo side, bool isWin)
        {
            var player = new FightReport.Types.FightPlayer { Uid = side.EntityId, IsWin = isWin };
            foreach (var army in side.BattleDamage)
            {
                player.TroopInfo.Add(new TroopInfoReport { TroopId = army.ArmyId, ArmyConfigId = army.ArmyConfigId, Invovled = army.Total, Dead = army.Loss, Kill = army.Kill });
            }
            return player;
        }

        private static FormationSceneMain OpenFormation(FormationType type)
        {
            // The saved formations come with the player's info.
            var heroes = PlayerModel.PlayerData.HeroData;
            // Level 1 sets how many heroes the board takes, and the empty coordinate gives the
            // player info a position.
            PlayerModel.PlayerData.RefreshPlayerInfo(new ResPlayerInfo { Data = new ProtoPlayerData { Level = 1, Coord = new TileCoordinate() } });
            PlayerModel.PlayerData.SetHeroData(heroes);
            new GameObject("ForceGuideManager").AddComponent<ForceGuideManager>();
            PlayerModel.PlayerData.BattleFormationType = type;
            SceneLoadManager.Instance.LoadScene(SceneStateEnum.PvpFormationEnter);
            // The scene load waits up to 10 seconds for the view. Two more frames run before the
            // board is returned.
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.PvpFormationView), 10));
            PlayerLoop.RunFrames(2);
            return FormationSceneMain.Instance;
        }
    }
}
