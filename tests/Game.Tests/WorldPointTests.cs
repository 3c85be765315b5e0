/*
 * Checks actions started from points on the world map: scouting the neighbour's city and reading
 * its report, marking a point and jumping to a mark from the list, moving the own city for gold,
 * and opening the commander from the city's details. Each test gets its own WorldTests, which is
 * disposed after the test. Neighbour is a complete click command on world coordinates passed
 * straight to Execute, while Click wraps scene paths in quotes. Waits use PlayerLoop.RunUntil with
 * a limit or Frames.RunUntil.
 */
using System;
using System.Linq;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.WorldTests;

namespace Game.Tests
{
    /// <summary>
    /// The scout march, the marks, moving the city and the commander, from a tap on the world map
    /// that the start reaches through the home screen's button.
    /// </summary>
    public class WorldPointTests : IDisposable
    {
        /// <summary>
        /// Has no trailing slash, so every join adds "/".
        /// </summary>
        private const string H = "UiRoot/GameGui/PveHomeNewView";
        private const string Menu = "UiRoot/SinglePVEUI/BuildingMenu";
        // The neighbour's city at (123, 77).
        private const string Neighbour = "click 214.77 0 -116.5";
        private readonly WorldTests _world = new WorldTests();

        public void Dispose()
        {
            _world.Dispose();
        }

        [Fact]
        public void ScoutMarchFromTheNeighboursMenuSendsItsReport()
        {
            Execute(Neighbour);
            // Btn0 of InnerCircle_3 on the neighbour's menu opens the scout view.
            Click(Menu + "/MenuTran/InnerCircle_3(Clone)/Btn0/Btn");
            Assert.Equal("Neighbour", Text("UiRoot/Popup/DetectView/UserName"));

            Click("UiRoot/Popup/DetectView/DetectBtn");

            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(H + "/MarchContent/MarchQueueContent/MarchQueueCell(Clone)") != null, 2));
            // An empty march list means the scout march has ended.
            Assert.True(PlayerLoop.RunUntil(() => PlayerModel.PlayerData.MarchInfoData.Count == 0, 10));
            Click(H + "/MailBtn");
            // The newest mail is the first cell.
            Assert.True(Frames.RunUntil(() => Text("UiRoot/Window/MailListView/TableView/Content/MailListCell 0/NameText") == "Scouting succeeded"));
            Click("UiRoot/Window/MailListView/TableView/Content/MailListCell 0/TouchButton");
            Assert.Equal("Neighbour", Text("UiRoot/Window/ScoutReportView/Name"));
            Assert.Equal("(123,77)", Text("UiRoot/Window/ScoutReportView/Coordinate"));
        }

        [Fact]
        public void MarkFromAPointsMenuIsListedAndTheListGoesToAMark()
        {
            Execute(Neighbour);
            Click(Menu + "/BtnCoordinateBG");
            Click("UiRoot/Popup/CollectionMarkView/ComfirmBtn");
            // Two marks after adding one means the start data already holds one mark.
            Assert.True(Frames.RunUntil(() => PlayerModel.PlayerData.CollectionCoordMarkList.Count == 2));

            Click(H + "/PerfrenceBtn");

            var cells = GameObject.Find("UiRoot/Popup/CollectionListView/Scroll/content").transform;
            // The new mark sits second in the list, and its name is in an editable InputField.
            Assert.Equal("Neighbour", cells.GetChild(1).Find("NameTxt").GetComponent<InputField>().text);
            Click("UiRoot/Popup/CollectionListView/Scroll/content/CollectionCell(Clone)/GoToBtn");
            // The GoToBtn reached by this path leads to (124, 82), not to the neighbour at (123,
            // 77).
            Assert.True(Frames.RunUntil(() => Text(H + "/CoordX") == "124" && Text(H + "/CoordY") == "82"));
        }

        [Fact]
        public void MovedCityStandsOnThePlainTileForItsGold()
        {
            // Baseline for the 500 gold charge checked below.
            var gold = PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Gold);
            Execute("click 205.24 0 -118");
            Click(Menu + "/MenuTran/InnerCircle_1(Clone)/Btn0/Btn");
            Click("UiRoot/Window/MoveCityView/ConfirmBtnRes");

            Click("Managers/MessageBox/BoxView/ConfirmButtonBox/ConfirmButton");

            // Coord.Z is the second map coordinate.
            Assert.True(Frames.RunUntil(() => PlayerModel.PlayerData.Coord.X == 118 && PlayerModel.PlayerData.Coord.Z == 78));
            Assert.True(Frames.RunUntil(() => PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Gold) == gold - 500));
            Click("WorldMap/BuildingLayer/Headquater(Clone)");
            // The text includes its colour markup, so it is compared raw.
            Assert.Equal("<color=#bebebe>X:</color>118", Text(Menu + "/Xcoord"));
        }

        [Fact]
        public void DetailsOfTheOwnCityOpenTheCommander()
        {
            Click("WorldMap/BuildingLayer/Headquater(Clone)");

            Click(Menu + "/MenuTran/InnerCircle_3(Clone)/Btn0/Btn");

            Assert.Equal("Commander", Text("UiRoot/Window/CommanderView/NameText"));
            // Shown as current over maximum.
            Assert.Equal("350/1000", Text("UiRoot/Window/CommanderView/LvValueText"));
        }

        private static void Click(string path)
        {
            // Every argument here is a scene path, so it is always quoted.
            Execute("click \"" + path + "\"");
        }
    }
}
