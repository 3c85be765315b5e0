/*
 * Drives a hero's growth windows by clicks sent through the terminal, then checks both the
 * client's PlayerData and what the in-process Server answered. Each test borrows the whole set-up
 * of a HeroMiscTests instance, so the connected client, the window manager and the loaded player
 * exist before any test body runs, and Dispose hands them back. The Server is pulled out of that
 * set-up by reflection, so a test can change a hero on the server side before it clicks. Open and
 * Text are the shared steps: open a window with its data, wait until the manager counts it open,
 * then read labels under it by path.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.Hero;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A hero's exp items, rank up, talents and composing, against the server stand-in, with the
    /// windows opened as the hero detail and the hero list open them.
    /// </summary>
    public class HeroGrowthTests : IDisposable
    {
        // The hero tests' set-up: tables, the window manager, the server stand-in and the player.
        private readonly HeroMiscTests _game = new HeroMiscTests();
        /// <summary>
        /// The same Server object HeroMiscTests started; changing its Player changes what it
        /// answers to the next request.
        /// </summary>
        private readonly Server _server;

        // The pushes that a session's start and login listen for, once for the run as for a session.
        static HeroGrowthTests()
        {
            // Registered in the static constructor, so they are added to the singleton client once
            // per run rather than once per test instance; without them the item, resource and hero
            // pushes would not reach PlayerData, and the asserts on counts and levels would wait
            // out their time.
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushUserItems, bytes => PlayerModel.PlayerData.OnItemUpdate(bytes));
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushResource, bytes => PlayerModel.PlayerData.OnResourceUpdate(bytes));
            NoObjSingleton<PomeloClient>.Instance.On(CmdWrapper.Types.CmdType.PushHerosMsg, bytes => PlayerModel.PlayerData.OnHeroUpdate(bytes));
        }

        public HeroGrowthTests()
        {
            // Reads the private _server field of HeroMiscTests; if that field is renamed, GetField
            // returns null and this line throws before any test starts.
            _server = (Server)typeof(HeroMiscTests).GetField("_server", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_game);
        }

        public void Dispose()
        {
            // Everything the borrowed set-up built, the socket session and the Server included, is
            // torn down through that instance.
            _game.Dispose();
        }

        [Fact]
        public void PressingAnExpItemLevelsTheHeroUpAndSpendsTheItem()
        {
            var window = Open(UiViewEnum.HeroUseExpItemView, Hero());

            Terminal.Execute("click UiRoot/Window/HeroUseExpItemView/Touc", TextWriter.Null);

            // One card of 300 exp: level 2 takes 250.
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.GetItemNumByCgfId(4001) == 4, 5));
            Assert.Equal(2, Hero().Level);
            Assert.Equal(50, Hero().Exp);
            // The window's labels are checked as well as the model, so both the data and the view
            // must take the update.
            Assert.Equal("Lv.2", Text(window, "CurrentLevelTxt"));
            Assert.Equal("4", Text(window, "Scroll/content/Rectr(Clone)/CountTxt"));
        }

        [Fact]
        public void AHeroAtItsStarsLevelCapTakesNoExp()
        {
            // Only the client's copy is set to 5; after ten frames the stack of item 4001 must
            // still hold its 5 cards.
            Hero().Level = 5;
            var window = Open(UiViewEnum.HeroUseExpItemView, Hero());

            Terminal.Execute("click UiRoot/Window/HeroUseExpItemView/Touc", TextWriter.Null);

            // A fixed ten frames rather than RunUntil, because the expected outcome is that
            // nothing changes.
            PlayerLoop.RunFrames(10);
            Assert.Equal("Max Level", Text(window, "CurrentTxt"));
            Assert.Equal(5, PlayerModel.PlayerData.GetItemNumByCgfId(4001));
        }

        [Fact]
        public void TheServerRaisesTheLevelNoHigherThanTheStarsCap()
        {
            // Set on the server side only: with 1400 exp and one 300 card the hero holds 1700, and
            // the server stops it at level 5 with 200 left over, which the asserts below expect.
            _server.Player.Heros[0].Level = 4;
            _server.Player.Heros[0].Exp = 1400;
            Open(UiViewEnum.HeroUseExpItemView, Hero());

            Terminal.Execute("click UiRoot/Window/HeroUseExpItemView/Touc", TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => Hero().Level == 5, 5));
            Assert.Equal(200, Hero().Exp);
        }

        [Fact]
        public void RankUpSpendsTheNextRanksExploitAndShowsTheRest()
        {
            var window = Open(UiViewEnum.HeroRisingRankView, Hero());

            Terminal.Execute("click UiRoot/Window/HeroRisingRankView/SureBtn", TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => Hero().Rank == 2, 5));
            // After rank 2 the player keeps 500 exploit, both in PlayerData and in the window's
            // count label.
            Assert.Equal(500, PlayerModel.PlayerData.Exploit);
            Assert.Equal("500", Text(window, "HaveRankCountTxt"));
            Assert.Equal("Corporal", Text(window, "OldRank/RankNameTxt"));

            // The next rank asks more exploit than is left, so the window sends nothing.
            Terminal.Execute("click UiRoot/Window/HeroRisingRankView/SureBtn", TextWriter.Null);
            // RunUntil is expected to give up here; a false result means the rank never moved off
            // 2 during the wait.
            Assert.False(PlayerLoop.RunUntil(() => Hero().Rank != 2, 1));
            Assert.Equal(500, PlayerModel.PlayerData.Exploit);
        }

        [Fact]
        public void StudyingATalentSpendsTheHerosCardsAndTheHeroLearnsIt()
        {
            // Opens the study popup directly with the data the potential board would pass,
            // skipping the board itself.
            Open(UiViewEnum.HeroStudyPopupView, Study(10101, TalentType.Able));

            Terminal.Execute("click UiRoot/Window/HeroStudyPopupView/StudyBtn", TextWriter.Null);

            // Learning shows up as position 1 in the hero's TalentPositions, and the hero's cards
            // of item 5101 drop to 3.
            Assert.True(PlayerLoop.RunUntil(() => Hero().TalentPositions.Contains(1), 5));
            Assert.Equal(3, PlayerModel.PlayerData.GetItemNumByCgfId(5101));
        }

        [Fact]
        public void ATalentWhosePrerequisiteIsNotLearnedCannotBeStudied()
        {
            Open(UiViewEnum.HeroDetailView, Hero());
            // The toggle shows PvpBoard, whose Talent2 button is clicked next; the popup opens,
            // but its StudyBtn must stay disabled.
            Terminal.Execute("click UiRoot/Window/HeroDetailView/PvpDataTog/Toggle", TextWriter.Null);

            Terminal.Execute("click UiRoot/Window/HeroDetailView/PvpBoard/Steps/Talent2/Btn", TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.HeroStudyPopupView), 5));
            PlayerLoop.RunFrames(3);
            var window = CODWindowManager.Instance.GetWindowByName(UiViewEnum.HeroStudyPopupView.ToString());
            Assert.False(window.transform.Find("StudyBtn").GetComponent<Button>().interactable);
        }

        [Fact]
        public void RecruitingFromShardsComposesTheHeroAndSpendsThem()
        {
            // The first scene's guide manager, to which the list's cards give their guide buttons.
            new GameObject("ForceGuideManager").AddComponent<ForceGuideManager>();
            Open(UiViewEnum.HeroSelectView, null);

            // The card's name holds a space, so the path is quoted for the terminal.
            Terminal.Execute("click \"UiRoot/Window/HeroSelectView/MultiTableView/Content/HeroCard 2/RecruitBtn\"", TextWriter.Null);

            // Each result is waited for on its own, so the order in which the new hero and the
            // spent shards arrive does not matter.
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.HeroData.Any(h => h.TypeId == 104), 5));
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.GetItemNumByCgfId(5104) == 0, 5));
        }

        private static ProtoHero Hero()
        {
            // Looked up again on each call rather than kept, so asserts read whatever entry
            // PlayerData holds after the latest push.
            return PlayerModel.PlayerData.GetHeroDataByKeyId(1);
        }

        // What the potential board passes for a clicked talent.
        private static HeroStudyData Study(int talent, TalentType type)
        {
            // The talent row comes from the GdsHeroTalent table by id, for example 10101, which
            // the study test pairs with TalentType.Able.
            return new HeroStudyData { GdsData = GdsManager.Instance.GetGds<GdsHeroTalent>().GetItemById(talent), SkillType = type, HeroData = Hero() };
        }

        private static GameObject Open(UiViewEnum window, object data)
        {
            // Opens the window, waits until the manager reports it open, and runs three more
            // frames before returning the window's GameObject, found by the enum's name.
            CODWindowManager.Instance.Open(window, data);
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(window), 5));
            PlayerLoop.RunFrames(3);
            return CODWindowManager.Instance.GetWindowByName(window.ToString());
        }

        private static string Text(GameObject window, string path)
        {
            // Throws if the path under the window is missing or holds no Text, so a renamed label
            // fails the test at this line.
            return window.transform.Find(path).GetComponent<Text>().text;
        }
    }
}
