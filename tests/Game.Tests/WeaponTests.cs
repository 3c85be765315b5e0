/*
 * Adds weapon tests to three test classes: the gacha draw from the hospital's ring, the weapon
 * detail opened from the backpack, and the hero's weapon change window. Each test clicks object
 * paths and waits with RunUntil until the window manager shows the window or the player data
 * changes. The equip tests also read the server's player, to show that the server keeps the change
 * and not only the client. OpenTheBackpacksFirstWeapon holds the clicks that two of the tests
 * share.
 */
using System.Linq;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.View.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Frames;

namespace Game.Tests
{
    public partial class CityTests
    {
        [Fact]
        public void TheHospitalsRingOpensTheDrawWhoseTenDrawsTakeTheirDiamonds()
        {
            Click("City/building_2");
            // The second button of the ring that appears around the clicked building.
            Click("SceneUI/InnerCircle_3(Clone)/Btn2/Btn");
            Assert.True(RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.GaChaView)));
            // Three frames let the draw window fill in before its ten-draw button is clicked.
            PlayerLoop.RunFrames(3);

            Click("UiRoot/Window/GaChaView/Content/TenBtn");

            // The result window and the new diamond count can arrive in different frames, so the
            // wait covers both.
            Assert.True(RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.GaChaShowResultView) && PlayerModel.PlayerData.RechargeCurrency == 1100));
            PlayerLoop.RunFrames(3);
            // One result entry per draw, ten in all.
            Assert.Equal(10, CODWindowManager.Instance.GetWindowByName("GaChaShowResultView").transform.Find("Scroll/content").childCount);
        }

        [Fact]
        public void TheBackpacksWeaponDetailOpensTheWeaponsLuckPartsAndAttributes()
        {
            var view = OpenTheBackpacksFirstWeapon();

            // Luck 100 of the next level's 1000 - 500.
            Assert.Equal(0.2f, view.Find("LuckyBar").GetComponent<Slider>().value, 3);
            // The player holds the first two of the four parts at the quality that level asks for.
            Assert.True(view.Find("PartCell2/PartImage").gameObject.activeSelf);
            // The third part, which the player does not hold, shows its add button instead of a
            // part image.
            Assert.True(view.Find("PartCell3/BtnAdd").gameObject.activeSelf);
            // The upgrade button stays hidden for this weapon's state.
            Assert.False(view.Find("UpGradeBtn").gameObject.activeSelf);
            // Each cell's text is its description joined to its value, read in the list's order.
            Assert.Equal(new[] { "Defence+3%", "Attack+5%" }, view.Find("DetailBox/AdditiveAtbList").GetComponentsInChildren<WeaponAdditiveAtbCell>().Select(cell => Text(cell.gameObject, "AtbDesc") + Text(cell.gameObject, "AtbValue")));
        }

        [Fact]
        public void AWeaponAtItsTopLevelShowsItsDetailWithoutAnUpgrade()
        {
            // The upgrade table's last row is level 1.
            PlayerModel.PlayerData.GetWeaponInfoByLongId(11).WeaponLevel = 1;

            var view = OpenTheBackpacksFirstWeapon();

            // At the top level the upgrade button stays hidden, but the detail still lists the
            // weapon's attributes.
            Assert.False(view.Find("UpGradeBtn").gameObject.activeSelf);
            Assert.NotEmpty(view.Find("DetailBox/AdditiveAtbList").GetComponentsInChildren<WeaponAdditiveAtbCell>());
        }

        private Transform OpenTheBackpacksFirstWeapon()
        {
            // The backpack opens with no data passed in.
            OpenWindow(UiViewEnum.BackPackView, null);
            // The first cell selects itself once it starts.
            Assert.True(RunUntil(() => GameObject.Find("UiRoot/Window/BackPackView/Detail") != null));

            // The weapons' cells follow the items' bar; the strongest, weapon 11, comes first.
            Click("UiRoot/Window/BackPackView/BagScroll/Content/ItemBar(Clone)/0/Btn");
            // The info button of the detail panel that the clicked weapon filled.
            Click("UiRoot/Window/BackPackView/Detail/WeaponRect/InfoBtn");

            Assert.True(RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.WeaponSelectView)));
            // Two frames let the weapon window fill in before its transform is handed back.
            PlayerLoop.RunFrames(2);
            return CODWindowManager.Instance.GetWindowByName("WeaponSelectView").transform;
        }
    }

    public partial class HeroesTests
    {
        /// <summary>
        /// Path prefix of the weapon change window, joined to the names of its children.
        /// </summary>
        private const string Change = "UiRoot/Window/WeaponChangeView/";

        [Fact]
        public void TheDetailsWeaponButtonEquipsTheWeaponWhichTheDetailShowsAndTheServerKeeps()
        {
            Click(List + "MultiTableView/Content/HeroCard 0/DetailBtn");
            Click(Detail + "InfoBoard/WeaponBtn");

            // The one button equips, unloads or replaces depending on the hero's state; with
            // nothing equipped, this click equips the list's first weapon.
            Click(Change + "UnloadBtn");

            Assert.True(PlayerLoop.RunUntil(() => Text(Detail + "InfoBoard/WeaponNameTxt") == "Carbine", 5));
            // The hero with KeyId 1 on the server now holds weapon 11, so the request reached the
            // server and was kept there.
            Assert.Equal(11, Server().Player.Heros.First(h => h.KeyId == 1).WeaponId);
            Assert.Equal(1, PlayerModel.PlayerData.GetWeaponInfoByLongId(11).HeroId);
        }

        [Fact]
        public void TheEquippedWeaponSelectedUnloadsIt()
        {
            Click(List + "MultiTableView/Content/HeroCard 0/DetailBtn");
            Click(Detail + "InfoBoard/WeaponBtn");
            Click(Change + "UnloadBtn");
            // Once the weapon is equipped, the same button's label reads "Unload".
            Assert.True(PlayerLoop.RunUntil(() => Text(Change + "UnloadTxt") == "Unload", 5));

            Click(Change + "UnloadBtn");

            // A WeaponId of 0 means the hero has no weapon, and the weapon's HeroId goes back to 0
            // as well.
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.GetHeroDataByKeyId(1).WeaponId == 0, 5));
            Assert.Equal(0, PlayerModel.PlayerData.GetWeaponInfoByLongId(11).HeroId);
        }

        [Fact]
        public void AnotherTypesTabReplacesTheEquippedWeapon()
        {
            Click(List + "MultiTableView/Content/HeroCard 0/DetailBtn");
            Click(Detail + "InfoBoard/WeaponBtn");
            Click(Change + "UnloadBtn");
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.GetHeroDataByKeyId(1).WeaponId == 11, 5));

            // Another type's tab shows weapons of that type, so the button's label turns to
            // "Replace".
            Click(Change + "GunTypes/SniperTog/Toggle");
            Assert.Equal("Replace", Text(Change + "UnloadTxt"));
            Click(Change + "UnloadBtn");

            // Weapon 12 takes 11's place, and 11 is freed from the hero in the same step.
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.GetHeroDataByKeyId(1).WeaponId == 12, 5));
            Assert.Equal(0, PlayerModel.PlayerData.GetWeaponInfoByLongId(11).HeroId);
            Assert.Equal("Marksman Rifle", Text(Detail + "InfoBoard/WeaponNameTxt"));
        }
    }

    public partial class HeroMiscTests
    {
        [Fact]
        public void TheTabsAreTheWeaponTypesTheHeroTakesWithTheFirstOn()
        {
            // The window is given the hero with KeyId 2 as its data.
            var window = Open(UiViewEnum.WeaponChangeView, PlayerModel.PlayerData.GetHeroDataByKeyId(2));

            // Only tabs that are on count; the others are weapon types this hero does not take.
            var tabs = window.GetComponentsInChildren<CodToggle>().Where(tab => tab.gameObject.activeSelf);
            // Hero 102 takes machine guns only, of which the player has none.
            Assert.Equal("MachineGunTog", Assert.Single(tabs).name);
            Assert.True(Assert.Single(tabs).IsOn);
            // With no machine guns owned, the list under the one tab is empty.
            Assert.Equal(0, window.GetComponent<Assets.CustomAssets.Scripts.View.Ui.Weapon.WeaponChangeView>().Scroll.content.childCount);
        }
    }
}
