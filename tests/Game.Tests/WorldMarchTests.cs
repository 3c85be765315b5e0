/*
 * Drives the running game through scene-path clicks to check three world-map march flows end to
 * end: attacking a monster camp and reading the resulting mail, gathering a field and then calling
 * the march back, and recalling a march from its own map menu. Each test gets its own WorldTests,
 * which is disposed after the test along with the local mails. Fight is the shared step that waits
 * for the formation window, fills it automatically and sends the march. Waits go through
 * PlayerLoop.RunUntil with a limit, and assertions read UI texts by their scene paths.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Model.Mail;
using UnityEngine;
using Xunit;
using static Game.Tests.WorldTests;

namespace Game.Tests
{
    /// <summary>
    /// Marches as a person starts them on the world map that the start reaches: a camp attacked,
    /// a field gathered and called back, a march recalled from its menu on the map.
    /// </summary>
    public class WorldMarchTests : IDisposable
    {
        /// <summary>
        /// Ends in a slash, so child names are appended directly.
        /// </summary>
        private const string H = "UiRoot/GameGui/PveHomeNewView/";
        /// <summary>
        /// PosText on this first march queue cell shows the march state, such as "Gathering" or
        /// "Returning".
        /// </summary>
        private const string Cell = H + "MarchContent/MarchQueueContent/MarchQueueCell(Clone)/";
        /// <summary>
        /// The InnerCircle_N child that holds the buttons depends on which map object opened the
        /// menu.
        /// </summary>
        private const string Menu = "UiRoot/SinglePVEUI/BuildingMenu/MenuTran/";
        private readonly WorldTests _world = new WorldTests();

        public void Dispose()
        {
            _world.Dispose();
            // Clears the report mail that the fight test creates, so it does not carry over to the
            // next test.
            MailManager.ClearAllLocalMails();
        }

        [Fact]
        public void ACampsFightRaisesTheMailTipAndItsReportListsTheLoot()
        {
            // Expected unread count once the fight adds its mail, read before attacking; a badge
            // of "3" gives 4.
            var unread = int.Parse(Text(H + "MailUnReadNumText")) + 1;
            Click("WorldMap/BuildingLayer/MonsterTile(Clone)");
            Click("UiRoot/Popup/MonsterInfo/OnFightBtn");
            Fight();

            Assert.True(PlayerLoop.RunUntil(() => Text(H + "MailTip/TitleText") == "Attack Won", 15));
            Assert.Equal("Your troops defeated the raiders", Text(H + "MailTip/DescText"));
            // The badge can update after the tip appears, so it gets its own short wait.
            Assert.True(PlayerLoop.RunUntil(() => Text(H + "MailUnReadNumText") == unread.ToString(), 1));
            Click(H + "MailBtn");
            // Gives the mail list window frames to open before its tab is toggled.
            PlayerLoop.RunFrames(30);
            Click("UiRoot/Window/MailListView/MonsterTog/Toggle");
            var report = "UiRoot/Window/MailListView/TableViewMonster/Content/MailMonsterReportCell 0/";
            Assert.Equal("Victory", Text(report + "BattleResultText"));
            Assert.Equal("5m", Text(report + "Scroll/content/RewardItem(Clone)/CountText"));
        }

        [Fact]
        public void AGatheringMarchHoldsTheFieldWhoseMenuCallsItBackWithWhatItGathered()
        {
            // The player's field at (116, 82).
            Click("201.78 0 -124");
            // Btn1 on the field's menu starts gathering, which opens the formation window that
            // Fight fills.
            Click(Menu + "InnerCircle_2(Clone)/Btn1/Btn");
            Fight();
            Assert.True(PlayerLoop.RunUntil(() => Text(Cell + "PosText") == "Gathering", 10));
            // Runs the march on the field for a while before the field is tapped again.
            PlayerLoop.RunFrames(30);

            // The same tap now opens the occupied field's menu, where InnerCircle_4 offers Return.
            Click("201.78 0 -124");
            Assert.Equal("Return", Text(Menu + "InnerCircle_4(Clone)/Btn1/Text_Outline(Clone)"));
            Click(Menu + "InnerCircle_4(Clone)/Btn1/Btn");
            Click("Managers/MessageBox/BoxView/ConfirmButtonBox/ConfirmButton");

            // Checked without waiting, because the state changes as soon as the return is
            // confirmed.
            Assert.Equal("Returning", Text(Cell + "PosText"));
            // Baseline; the wait below ends as soon as any steel has been credited.
            var steel = PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Steel);
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Steel) > steel, 10));
            // The field is free again, less what the march gathered.
            var field = NoObjSingleton<ViewportData>.Instance.GetPoint(new TilePoint(116, 82));
            Assert.Equal(0, field.HostUUID);
            // The field starts with 1000, so steel going from 5000 to 5120 leaves 1000 + 5000 -
            // 5120 = 880 remaining.
            Assert.Equal(1000 + steel - PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Steel), (long)field.ResData.RemainNum);
        }

        [Fact]
        public void TheMarchsMenuOnTheMapRecallsIt()
        {
            Click("WorldMap/BuildingLayer/MonsterTile(Clone)");
            Click("UiRoot/Popup/MonsterInfo/OnFightBtn");
            Fight();

            // The march is tapped while it is still on the map.
            Click("WorldMap/objectPool/MarchArmy(Clone)");
            Click(Menu + "InnerCircle_3(Clone)/Btn1/Btn");
            Assert.Equal("Recall", Text("UiRoot/Popup/MarchSpeedupView/TitleText"));
            Click("UiRoot/Popup/MarchSpeedupView/ScrollContent/MarchSpeedupCell(Clone)/UseBtn");

            Assert.True(PlayerLoop.RunUntil(() => Text(Cell + "PosText") == "Returning", 5));
        }

        // The formation that the menu opened sends the march out with the heroes it places.
        private static void Fight()
        {
            // The formation window opens some frames after the click, so the test waits up to 10
            // for it to appear.
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UiRoot/Window/PvpFormationView/AutoFormationBtn") != null, 10));
            PlayerLoop.RunFrames(2);
            Click("UiRoot/Window/PvpFormationView/AutoFormationBtn");
            Click("UiRoot/Window/PvpFormationView/FormationButton");
            // Lets the march be created before the caller reads its state.
            PlayerLoop.RunFrames(10);
        }

        private static void Click(string target)
        {
            // Scene paths are quoted because names such as "MailListCell 0" contain spaces, while
            // bare coordinates like "201.78 0 -124" go unquoted.
            Execute(target.Contains("/") ? "click \"" + target + "\"" : "click " + target);
        }
    }
}
