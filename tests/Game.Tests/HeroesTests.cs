/*
 * Checks the hero list, its filter, a hero's detail and its troop choice by driving the real
 * start. The first scene is built from the table assets, a server is chosen, the game starts, and
 * the home screen's hero button opens the list. StartTests is created as a field, so its set-up,
 * its Server included, runs before this constructor, and its Dispose ends the run. Click sends a
 * quoted click command to the terminal, Names reads the visible cards in order, and Text returns a
 * label's text or null, so asserts can wait on labels that are not there yet. The Server is read
 * from StartTests by reflection to check what it kept.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using GameServer;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The heroes' list, filter and detail, and a hero's troops, each from the home screen's hero
    /// button after the start that StartTests takes.
    /// </summary>
    public partial class HeroesTests : IDisposable
    {
        /// <summary>
        /// Path prefixes; the filter and troop panels live under the list and the detail, so their
        /// paths extend these.
        /// </summary>
        private const string List = "UiRoot/Window/HeroSelectView/";
        private const string Filter = List + "HeroFilterObj/";
        private const string Detail = "UiRoot/Window/HeroDetailView/";
        private const string Troops = Detail + "InfoBoard/SoldierSelect/";
        private readonly StartTests _start = new StartTests();

        public HeroesTests()
        {
            // Two frames run before the first click, so the loading objects are in place when the
            // server choice is confirmed.
            FirstScene.Build(TableAssets.Load(TableAssets.FindResources(null)));
            PlayerLoop.RunFrames(2);
            Click("Loading/ServerSelect/Confirm");
            // The start button appears only after loading, so this wait allows a longer limit than
            // the others.
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("Loading/LoadingAnimator/StartBtn") != null, 30));
            Click("Loading/LoadingAnimator/StartBtn");
            Click("UiRoot/GameGui/PveHomeNewView/HeroBtn");
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(List + "MultiTableView") != null, 5));
            // The list's buttons listen from its first frame on.
            PlayerLoop.RunFrames(1);
        }

        public void Dispose()
        {
            _start.Dispose();
        }

        [Fact]
        public void TheHeroButtonListsHeroesThenShardsAndTheFilterNarrowsThem()
        {
            Assert.Equal(new[] { "Harper", "Novak", "Okafor", "Kowalski" }, Names());
            // Card 3 is a shard card; its count label shows the 10 held against the 20 needed,
            // with the 10 in red.
            Assert.Equal("<color=#ff0000>10</color>/20", Text(List + "MultiTableView/Content/HeroCard 3/SuiPianCountTxt"));

            // Star 2, weapon 3 and fragment option 1 together leave one hero; UseBtn applies them
            // and closes the panel, so GameObject.Find, which sees only active objects, no longer
            // finds it.
            Click(List + "FilterEditBtn");
            Click(Filter + "starTog2/Toggle");
            Click(Filter + "WeaponTog3/Toggle");
            Click(Filter + "FragmentTog1/Toggle");
            Click(Filter + "UseBtn");

            Assert.Equal(new[] { "Novak" }, Names());
            Assert.Null(GameObject.Find(List + "HeroFilterObj"));
        }

        [Fact]
        public void ACardOpensTheHerosDetailWithItsStatsAndModelAndNextShowsTheNextHero()
        {
            Click(List + "MultiTableView/Content/HeroCard 0/DetailBtn");
            PlayerLoop.RunFrames(3);

            Assert.Equal("Harper", Text(Detail + "HeroNameTxt"));
            // Her base 100; her star's talent rows count only once learned.
            Assert.Equal("100", Text(Detail + "InfoBoard/StrenthTxt"));
            Assert.Equal("Assault", Text(Detail + "InfoBoard/Ai/AiTxt"));
            // 80 is this hero's troop count at the start, which
            // TheTroopCountReachesTheServerWhenTheDetailCloses raises to 81.
            Assert.Equal("80", Text(Detail + "InfoBoard/SoldierCurrentTxt"));
            // The 3D model is checked by its clone name under ModelSlot; after NextBtn the slot
            // holds the next hero's model instead.
            Assert.NotNull(GameObject.Find("ThreeModelToUI(Clone)/ModelSlot/Hero_101(Clone)"));

            Click(Detail + "NextBtn");
            PlayerLoop.RunFrames(3);

            Assert.Equal("Novak", Text(Detail + "HeroNameTxt"));
            Assert.NotNull(GameObject.Find("ThreeModelToUI(Clone)/ModelSlot/Hero_102(Clone)"));
        }

        [Fact]
        public void ChosenTroopsReachTheServerWhichKeepsThem()
        {
            // Card 1 opens the second hero; the tank toggle lists tank troops, and the row's Btn
            // chooses them.
            Click(List + "MultiTableView/Content/HeroCard 1/DetailBtn");
            Click(Detail + "InfoBoard/SoldierBtn");
            Click(Troops + "TankTog/Toggle");

            Click(Troops + "Scrol/content/HeroDetailSoldierSelectRect(Clone)/Btn");

            // Text returns null until the label exists, so RunUntil keeps running frames rather
            // than throwing.
            Assert.True(PlayerLoop.RunUntil(() => Text(Detail + "InfoBoard/SoldierCurrentTxt") == "30", 5));
            Assert.Null(GameObject.Find(Detail + "InfoBoard/SoldierSelect"));
            var hero = Server().Player.Heros.First(h => h.KeyId == 2);
            // The Server now records arms 10201 at a count of 30 for key id 2.
            Assert.Equal((10201, 30), (hero.ArmsId, hero.ArmsNum));
            // The hero's grenadiers went back to the idle army on the server, and the client took its count.
            Assert.Equal(90, PlayerModel.PlayerData.GetArmyInfoByArmsId(10102).Count);
        }

        [Fact]
        public void TheTroopCountReachesTheServerWhenTheDetailCloses()
        {
            Click(List + "MultiTableView/Content/HeroCard 0/DetailBtn");
            Click(Detail + "InfoBoard/SoldierUpBtn");
            // The up button changes the count on the client at once, 80 to 81; the server should
            // see it only after BackBtn.
            Assert.Equal("81", Text(Detail + "InfoBoard/SoldierCurrentTxt"));

            Click(Detail + "BackBtn");

            // The Server's hero with key id 1 must hold 81 once the detail has closed.
            Assert.True(PlayerLoop.RunUntil(() => Server().Player.Heros.First(h => h.KeyId == 1).ArmsNum == 81, 5));
        }

        [Fact]
        public void AStarChosenWithNoWeaponShowsNoHeroes()
        {
            Click(List + "FilterEditBtn");
            // Star 1 alone, with no weapon chosen, hides every hero card, while the two shard
            // cards still show.
            Click(Filter + "starTog1/Toggle");
            Click(Filter + "UseBtn");

            Assert.Equal(new[] { "Okafor", "Kowalski" }, Names());
        }

        [Fact]
        public void AHeroShowsWhenAnyOfItsWeaponsAndItsStarAreChosen()
        {
            Click(List + "FilterEditBtn");
            // Stars 1 and 2 with weapon 2: a hero passes when its star is chosen and one of its
            // weapons is, so the second hero's card drops out on the weapon.
            Click(Filter + "starTog1/Toggle");
            Click(Filter + "starTog2/Toggle");
            Click(Filter + "WeaponTog2/Toggle");
            Click(Filter + "UseBtn");

            Assert.Equal(new[] { "Harper", "Okafor", "Kowalski" }, Names());
        }

        [Fact]
        public void HeroesOffLeavesTheShards()
        {
            Click(List + "FilterEditBtn");
            // Fragment option 2 hides the hero cards and leaves the shard cards.
            Click(Filter + "FragmentTog2/Toggle");
            Click(Filter + "UseBtn");

            Assert.Equal(new[] { "Okafor", "Kowalski" }, Names());
        }

        [Fact]
        public void TheAscendingToggleTurnsTheOrderOfTheHeroesAndTheShardsStayLast()
        {
            Click(List + "FilterEditBtn");
            // Ascending flips the order of the two heroes; the shard cards stay at the end.
            Click(Filter + "AscendingTog/Toggle");
            Click(Filter + "UseBtn");

            Assert.Equal(new[] { "Novak", "Harper", "Okafor", "Kowalski" }, Names());
        }

        [Fact]
        public void AHeroAtWarKeepsItsTroops()
        {
            // Set on the client model only, before the detail opens, so the detail reads the
            // Warpath state.
            PlayerModel.PlayerData.GetHeroDataByKeyId(1).HeroState = HeroState.Warpath;
            Click(List + "MultiTableView/Content/HeroCard 0/DetailBtn");

            Click(Detail + "InfoBoard/SoldierBtn");

            Assert.Null(GameObject.Find(Detail + "InfoBoard/SoldierSelect"));
            // SoldierLock shows in place of the selection panel.
            Assert.NotNull(GameObject.Find(Detail + "InfoBoard/SoldierLock"));
        }

        [Fact]
        public void TheTroopsTheHeroLeadsCannotBeChosenAgain()
        {
            Click(List + "MultiTableView/Content/HeroCard 0/DetailBtn");
            Click(Detail + "InfoBoard/SoldierBtn");

            var row = Troops + "Scrol/content/HeroDetailSoldierSelectRect(Clone)/";
            // The troops this hero already leads are listed, but their choose button is disabled.
            Assert.Equal("Lv.101 Rifleman", Text(row + "NameTxt"));
            Assert.False(GameObject.Find(row + "Btn").GetComponent<Button>().interactable);
        }

        private Server Server()
        {
            // GetField returns null if StartTests renames _server, and this line then throws.
            return (Server)typeof(StartTests).GetField("_server", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_start);
        }

        private static string[] Names()
        {
            var content = GameObject.Find(List + "MultiTableView/Content").transform;
            // Inactive children are skipped, so cards the filter hides drop out; the order is the
            // content's child order.
            return content.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.Find("NameTxt").GetComponent<Text>().text).ToArray();
        }

        private static string Text(string path)
        {
            // Null when the path is missing or inactive, so callers can poll until a label
            // appears.
            return GameObject.Find(path)?.GetComponent<Text>().text;
        }

        private static void Click(string path)
        {
            // The path is wrapped in quotes because names such as HeroCard 0 contain spaces.
            Terminal.Execute("click \"" + path + "\"", TextWriter.Null);
        }
    }
}
