/*
 * End-to-end tests of the commander, rename, energy, ranking and settings windows against a game
 * server read from player.json. Unlike the city tests, no city scene is made. Instead, the
 * constructor adds the version, jump, platform login and message box components and a scene canvas
 * for the ranking's hero preview. It then starts the server and logs in. Tests open windows
 * through CODWindowManager, act through Terminal commands and step frames. They check the player
 * model, the window texts and the server's own copy of the player, and the message box handlers
 * keep the last tip and box for them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.PlatformLogin;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.Ui;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.View.Components;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using static Game.Tests.Frames;

namespace Game.Tests
{
    public class CommanderTests : WithTables
    {
        /// <summary>
        /// Path prefixes of the windows the tests look inside.
        /// </summary>
        private const string Commander = "UiRoot/Window/CommanderView/";
        private const string Rename = "UiRoot/Popup/RenameView/";
        private const string Setting = "UiRoot/Window/SettingView/";
        /// <summary>
        /// A new GUID per instance keeps each test's saved prefs apart; the sound test reads a
        /// saved value back within one test.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "commander-tests-" + Guid.NewGuid());
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly GameObject _game = new GameObject("Game");
        /// <summary>
        /// Created in the constructor once the game components and canvas exist, and started before
        /// login.
        /// </summary>
        private readonly Server _server;
        private MessageBoxInfo _box;
        /// <summary>
        /// Last tip text the message box manager was asked to show.
        /// </summary>
        private string _tip;

        public CommanderTests()
        {
            Session.Begin(_prefs, _uiRoot);
            Session.LoadCityMap();
            _game.AddComponent<VersionBranch>();
            _game.AddComponent<JumpManager>();
            _game.AddComponent<PlatformLoginController>();
            // Each handler records what it was given and returns true.
            _game.AddComponent<MessageBoxManager>().SetHandleFun(tip => { _tip = tip; return true; }, box => { _box = box; return true; }, () => true);
            // The ranking's hero preview sizes itself on the scene canvas.
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.transform.SetParent(_uiRoot.transform, false);
            // The preview's canvas sits under UiRoot, so Dispose destroys it with the root.
            new GameObject("PVESceneCanvas").AddComponent<PVESceneCanvas>().transform.SetParent(canvas.transform, false);
            _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
            _server.Start();
            // The game's own login, which registers the pushes' handlers.
            NetHelper.InitPlayerDataAction += PlayerNetManager.InitByPlayerInfo;
            Session.Login(_server);
        }

        public override void Dispose()
        {
            // The roots are destroyed before Session.End. Objects outside them, such as the music
            // source in the settings test, are destroyed by the test itself.
            UnityEngine.Object.DestroyImmediate(_uiRoot);
            UnityEngine.Object.DestroyImmediate(_game);
            Session.End(_server, _prefs);
            base.Dispose();
        }

        [Fact]
        public void TheHomesHeaderOpensTheCommanderWithLevelEnergyAndSkills()
        {
            Home();

            Click("UiRoot/GameGui/PveHomeNewView/HeaderBtn");

            Assert.True(RunUntil(() => GameObject.Find(Commander + "SkillItemSlot") != null));
            Assert.Equal("Lv.1", Text(Commander + "LvText"));
            // 350 experience of the 1000 needed for level 2, and 30 of 100 energy.
            Assert.Equal("350/1000", Text(Commander + "LvValueText"));
            Assert.Equal("30/100", Text(Commander + "EnergyValueText"));
            var skills = GameObject.Find(Commander + "SkillItemSlot").transform.Cast<Transform>().ToList();
            Assert.Equal(new[] { "Field Command", "Supply Lines" }, skills.Select(s => s.Find("SkillName").GetComponent<Text>().text));
            // The second skill unlocks at level 2.
            Assert.Equal(new[] { false, true }, skills.Select(s => s.Find("Lock").gameObject.activeSelf));
        }

        [Fact]
        public void AtTheTopLevelTheCommanderShowsTheExpAndSetsUpItsButtons()
        {
            // Level 2 is set straight on the player model before the home opens, making it the top
            // level: the experience shows on its own with no cap, and the energy cap is 110
            // instead of 100.
            PlayerModel.PlayerData.GetPlayerInfo().Data.Level = 2;
            Home();

            Click("UiRoot/GameGui/PveHomeNewView/HeaderBtn");

            Assert.True(RunUntil(() => GameObject.Find(Commander + "SkillItemSlot") != null));
            Assert.Equal("350", Text(Commander + "LvValueText"));
            Assert.Equal("30/110", Text(Commander + "EnergyValueText"));
            // The name button works at this level too and opens the rename popup.
            Click(Commander + "NameBtn");
            Assert.True(RunUntil(() => GameObject.Find(Rename + "InputBar") != null));
        }

        [Fact]
        public void RenameReachesTheServerWhichKeepsTheNameAndTakesTheCost()
        {
            OpenCommander();
            Click(Commander + "NameBtn");
            Assert.True(RunUntil(() => GameObject.Find(Rename + "InputBar") != null));

            // The type command fills the popup's input with the new name.
            Terminal.Execute("type " + Rename + "InputBar Rex", TextWriter.Null);
            Click(Rename + "SureBtn");

            // The new name is kept once the server answers, and the rename costs 200 of the 2000
            // diamonds, leaving 1800.
            Assert.True(RunUntil(() => PlayerModel.PlayerData.Name == "Rex" && PlayerModel.PlayerData.RechargeCurrency == 1800));
            Assert.Equal("Rex", Text(Commander + "NameText"));
            // The server's copy of the player holds the new name too.
            Assert.Equal("Rex", _server.Player.Data.NickName);
            // The popup closes after a successful rename.
            Assert.Null(GameObject.Find(Rename + "InputBar"));
        }

        /// <summary>
        /// An empty name and a 17-character name get the same refusal. Ironclad, a name already on
        /// the ranking, and Commander, the player's own name, each get their own reason.
        /// </summary>
        [Theory]
        [InlineData("", "UI_Player_Text_NameError3")]
        [InlineData("SeventeenLetters!", "UI_Player_Text_NameError3")]
        [InlineData("Ironclad", "UI_Player_Text_NameError1")]
        [InlineData("Commander", "UI_Player_Text_NameError4")]
        public void ANameTheServerRefusesShowsWhyAndIsNotTaken(string name, string why)
        {
            Open(UiViewEnum.RenameView, WindowLayer.Popup);

            Terminal.Execute("type " + Rename + "InputBar " + name, TextWriter.Null);
            var tips = GameObject.Find(Rename + "Tips2").GetComponent<Text>();
            // The reason shows while typing. The text is then cleared, so the wait after the click
            // proves that the same reason came back for the submit.
            Assert.True(RunUntil(() => tips.text.Contains(LangUtil.GetString(why))), tips.text);
            tips.text = "";
            Click(Rename + "SureBtn");

            Assert.True(RunUntil(() => tips.text.Contains(LangUtil.GetString(why))), tips.text);
            // Both the name and the diamonds are left as they were.
            Assert.Equal("Commander", _server.Player.Data.NickName);
            Assert.Equal(2000, PlayerModel.PlayerData.RechargeCurrency);
        }

        [Fact]
        public void BuyingEnergyAtItsPriceRaisesEnergyAndTakesDiamondsAsTheServerPushes()
        {
            OpenCommander();
            Click(Commander + "AddEnergyBtn");
            Assert.True(RunUntil(() => GameObject.Find("UiRoot/Popup/EnergyChargeView/BuyBtn") != null));
            // Twenty energy for 50 diamonds.
            Assert.Equal("Restores 20 energy", Text("UiRoot/Popup/EnergyChargeView/EnergyTxt"));

            Click("UiRoot/Popup/EnergyChargeView/BuyBtn");
            Assert.Equal("Buy energy for 50 diamonds?", _box.Contents);
            _box.ConfirnAction();

            // Point is the energy: 30 + 20 = 50, and the diamonds go 2000 − 50 = 1950.
            Assert.True(RunUntil(() => PlayerModel.PlayerData.Point == 50));
            Assert.Equal(1950, PlayerModel.PlayerData.RechargeCurrency);
            Assert.Equal("50/100", Text(Commander + "EnergyValueText"));
        }

        [Fact]
        public void TheRankingShowsTheServersRanksInOrderWithTheFirstsHeroAndThePlayersRank()
        {
            OpenCommander();

            Click(Commander + "RankBtn");

            Assert.True(RunUntil(() => GameObject.Find("UiRoot/Window/RankingView/ScrollContent")?.transform.childCount == 3));
            var cells = GameObject.Find("UiRoot/Window/RankingView/ScrollContent").transform.Cast<Transform>().ToList();
            // The player, with force 0, is third behind the other two.
            Assert.Equal(new[] { "1 Ironclad 5200", "2 Vesper 3100", "3 Commander 0" }, cells.Select(c => Text(c, "RankText") + " " + Text(c, "NameText") + " " + Text(c, "ForceText")));
            // Single fails unless exactly one of the three medals is active in each cell.
            Assert.Equal(new[] { "First", "Second", "Third" }, cells.Select(c => new[] { "First", "Second", "Third" }.Single(medal => c.Find(medal).gameObject.activeSelf)));
            // The hero preview starts on the first rank's hero.
            Assert.Equal("Harper", Text("UiRoot/Window/RankingView/HeroName"));
            Assert.Equal("My rank: 3", Text("UiRoot/Window/RankingView/MyRankText"));
        }

        [Fact]
        public void ARankClickedShowsItsHeroAndOnlyItIsSelected()
        {
            Open(UiViewEnum.RankingView, WindowLayer.Window);
            Assert.True(RunUntil(() => GameObject.Find("UiRoot/Window/RankingView/ScrollContent").transform.childCount == 3));
            var cells = GameObject.Find("UiRoot/Window/RankingView/ScrollContent").transform.Cast<Transform>().ToList();

            // The cell's button is invoked directly rather than through the terminal.
            cells[1].Find("CellButton").GetComponent<Button>().onClick.Invoke();

            Assert.Equal("Novak", Text("UiRoot/Window/RankingView/HeroName"));
            // Only the clicked cell's selection mark is active.
            Assert.Equal(new[] { false, true, false }, cells.Select(c => c.Find("Select").gameObject.activeSelf));
        }

        [Fact]
        public void SettingsShowTheAccountAndTheOptionsWhoseMusicToggleSoundManagerHears()
        {
            // A looping music source outside both roots, which is why the test destroys it itself
            // at the end.
            var music = new GameObject("Music").AddComponent<AudioSource>();
            music.loop = true;
            music.Play();
            Home();

            Click("UiRoot/GameGui/PveHomeNewView/OptionBtn");
            Assert.True(RunUntil(() => GameObject.Find(Setting + "AccountBind") != null));
            Assert.Equal("Commander", Text(Setting + "AccountBind/PlayerNameText"));
            Assert.Equal("1", Text(Setting + "AccountBind/PlayerLevelText"));
            // The options tab replaces the account panel.
            Click(Setting + "OptionButton/Toggle");
            Click(Setting + "OptionView/MusicToggle/Toggle");

            Assert.Null(GameObject.Find(Setting + "AccountBind"));
            // Turning music off stops the playing source, and turning it on again restarts it.
            Assert.False(music.isPlaying);
            Click(Setting + "OptionView/MusicToggle/Toggle");
            Assert.True(music.isPlaying);
            Click(Setting + "BindButton/Toggle");
            // Back on the account tab, the options panel is gone and the account panel has
            // returned.
            Assert.Null(GameObject.Find(Setting + "OptionView"));
            Assert.NotNull(GameObject.Find(Setting + "AccountBind"));
            UnityEngine.Object.DestroyImmediate(music.gameObject);
        }

        [Fact]
        public void TheSoundToggleIsSavedAndTakenAtTheNextOpening()
        {
            Open(UiViewEnum.SettingView, WindowLayer.Window);
            Click(Setting + "OptionButton/Toggle");
            Click(Setting + "OptionView/SoundToggle/Toggle");
            // Turning sound off stores 1 in PlayerPrefs under PlayerSoundEffectFlag.
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerSoundEffectFlag"));
            // Closing and reopening makes the window read the saved value back.
            Click(Setting + "BackButton");

            Open(UiViewEnum.SettingView, WindowLayer.Window);
            Click(Setting + "OptionButton/Toggle");

            // After reopening, sound stays off while music is still on.
            Assert.False(GameObject.Find(Setting + "OptionView/SoundToggle").GetComponent<CodToggle>().IsOn);
            Assert.True(GameObject.Find(Setting + "OptionView/MusicToggle").GetComponent<CodToggle>().IsOn);
        }

        [Fact]
        public void EachWayToBindIsRefusedBySignInAndNothingIsBound()
        {
            var sent = 0;
            // Counts the bind requests the server receives, adding 1 for each.
            _server.Received += request => sent += request.CmdType == CmdType.ReqPlatformBind ? 1 : 0;
            Open(UiViewEnum.SettingView, WindowLayer.Window);
            Click(Setting + "AccountBind/BindButton");
            Assert.True(RunUntil(() => GameObject.Find("UiRoot/Window/BindingAccountView") != null));

            foreach (var way in new[] { "FacebookButton", "GooglePlayButton", "GameCenterButton" })
            {
                Click("UiRoot/Window/BindingAccountView/" + way);
            }

            // Ten frames give any bind request time to reach the server before the count is
            // checked.
            PlayerLoop.RunFrames(10);
            Assert.Equal(0, sent);
            Assert.Empty(PlayerModel.PlayerData.bindInfos);
            // Both the binding window and the settings panel still show Facebook as unbound.
            Assert.Equal("Bind Facebook", Text("UiRoot/Window/BindingAccountView/FacebookText"));
            Assert.Equal("Facebook: not bound", Text(Setting + "AccountBind/FacebookText"));
        }

        [Fact]
        public void SwitchingAccountEndsInTheSignInsRefusal()
        {
            Open(UiViewEnum.SettingView, WindowLayer.Window);
            Click(Setting + "AccountBind/SwitchButton");
            Assert.True(RunUntil(() => GameObject.Find("UiRoot/Window/BindingAccountView") != null));
            Click("UiRoot/Window/BindingAccountView/FacebookButton");

            // Confirming the switch box starts the sign-in, whose refusal comes back as a tip.
            _box.ConfirnAction();

            Assert.Equal("Login error=Failed", _tip);
            Assert.Empty(PlayerModel.PlayerData.bindInfos);
        }

        private void Home()
        {
            // The home view goes on the GameGui layer, where the header and option buttons are
            // found.
            CODWindowManager.Instance.Open(UiViewEnum.PveHomeNewView, null, WindowLayer.GameGui, WindowAni.DefaultOpen);
            Assert.True(RunUntil(() => GameObject.Find("UiRoot/GameGui/PveHomeNewView/HeaderBtn") != null));
            PlayerLoop.RunFrames(3);
        }

        private void OpenCommander()
        {
            Open(UiViewEnum.CommanderView, WindowLayer.Window);
        }

        private static void Open(UiViewEnum window, WindowLayer layer)
        {
            CODWindowManager.Instance.Open(window, null, layer, WindowAni.DefaultOpen);
            // After the manager reports the window open, three more frames run before its children
            // are used.
            Assert.True(RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(window)));
            PlayerLoop.RunFrames(3);
        }

        private static void Click(string path)
        {
            // Output is thrown away, unlike the city tests' Click, so a click that does nothing
            // shows up only in later assertions.
            Terminal.Execute("click " + path, TextWriter.Null);
        }

        private static string Text(string path)
        {
            // Throws rather than giving null when the path or its Text component is missing.
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        private static string Text(Transform parent, string path)
        {
            return parent.Find(path).GetComponent<Text>().text;
        }
    }
}
