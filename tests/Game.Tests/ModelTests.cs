/*
 * Checks the player model without a server: a PlayerData is filled from a ResPlayerInfo built in
 * code, then moved forward with PlayerState.UpdateState at chosen times. The constructor loads the
 * InnerCity tile map for CityMap's placement and area checks, and Dispose clears
 * IsPlayerDataReady, which the login test sets. PlayerInfo puts a level 1 building of type 101 at
 * (8,8) and a hospital of type 206 at (14,10), gives Steel 5000 and takes the Can amount from each
 * test.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ModelTests : WithTables
    {
        /// <summary>
        /// A fixed clock value; the tests add offsets to it to move time forward.
        /// </summary>
        private const long Now = 1000000;

        public ModelTests()
        {
            CityMap.InitTileMap(Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<TextAsset>("data/InnerCity").bytes);
        }

        public override void Dispose()
        {
            PlayerModel.IsPlayerDataReady = false;
            base.Dispose();
        }

        [Fact]
        public void LoginReplyFillsThePlayerModel()
        {
            // The reply's time becomes the model's UpdateTime through UpdateState below.
            var login = new ResLogin { Time = Now, PlayerInfo = PlayerInfo(5000) };
            login.PlayerInfo.UnlockedAreaList.Add(1);
            login.PlayerInfo.ArmsInfo.Add(new ArmyInfo { ArmsId = 10101, Count = 100 });

            PlayerModel.IsPlayerDataReady = true;
            // A fresh model: the shared one keeps the first player info it was given, whichever test gave it.
            var player = new PlayerData();
            // A null event only advances the model's time to the login time.
            PlayerState.UpdateState(player, null, login.Time);
            player.SetBuildingData(login.PlayerInfo.BuildingList, true);
            player.SetUnlockAreaList(login.PlayerInfo.UnlockedAreaList);
            player.SetArmyData(login.PlayerInfo.ArmsInfo);
            player.RefreshPlayerInfo(login.PlayerInfo);

            Assert.Equal(Now, player.UpdateTime);
            Assert.Equal(101, player.GetBuildingInfoById(1).TypeId);
            Assert.Equal(1, player.GetBuildingLevelByTypeId(101));
            Assert.Equal(5000, player.GetAllResourceByResourceType(ResourceType.Can));
            Assert.Equal(100, player.GetArmyInfoByArmsId(10101).Count);
            Assert.True(player.HasUnlockArea(1));
            // (20,20) is free, while (8,8) is where building 1 stands.
            Assert.True(CityMap.CanPlace(player, 20, 20, 101, 0));
            Assert.False(CityMap.CanPlace(player, 8, 8, 101, 0));
            Assert.False(CityMap.CanPlace(player, 30, 10, 101, 0));
            // With area 1 unlocked, area 2 can be unlocked next but area 3 cannot.
            Assert.True(CityMap.CanUnLockArea(player, 2));
            Assert.False(CityMap.CanUnLockArea(player, 3));
        }

        [Fact]
        public void UpgradeSpendsResourcesAndFinishesAtItsEndTime()
        {
            PlayerData player = Player(5000);
            var upgrade = Upgrade(Now);

            Assert.True(upgrade.IsEventValid(player));
            PlayerState.UpdateState(player, upgrade, Now);

            BuildingInfo building = player.GetBuildingInfoById(1);
            Assert.True(building.IsUpgrade);
            // The upgrade costs 2000 Can: 5000 − 2000 = 3000.
            Assert.Equal(3000, player.GetAllResourceByResourceType(ResourceType.Can));
            // The upgrade ends 900000 after its start time.
            Assert.Equal(Now + 900000, building.EndTime);

            // 1000 before the end time, the building is still at level 1.
            PlayerState.UpdateState(player, null, Now + 899000);
            Assert.Equal(1, building.Level);

            // Past the end time, the upgrade completes and the model's time moves to the time
            // passed in, but the last sync event records the end time, Now + 900000.
            PlayerState.UpdateState(player, null, Now + 950000);
            Assert.False(building.IsUpgrade);
            Assert.Equal(2, building.Level);
            Assert.Equal(Now + 950000, player.UpdateTime);
            Assert.Equal(Now + 900000, player.SyncEventDataList[player.SyncEventDataList.Count - 1].UpdateTime);
        }

        [Fact]
        public void UpgradeIsRefusedWithTooFewResourcesOrAStaleTime()
        {
            PlayerData poor = Player(1999);
            // 1999 is one short of the 2000 cost, so the event is refused and no Can is taken.
            Assert.False(Upgrade(Now).IsEventValid(poor));
            Assert.Equal(1999, poor.GetAllResourceByResourceType(ResourceType.Can));

            PlayerData rich = Player(5000);
            // An event dated before the player's UpdateTime of Now counts as stale.
            Assert.False(Upgrade(Now - 1).IsEventValid(rich));
        }

        private static BuildingUpgradeSyncEventData Upgrade(long time)
        {
            return new BuildingUpgradeSyncEventData
            {
                NotifyBuildingUpgrade = new NotifyBuildingUpgrade { BuildingId = 1 },
                UpdateTime = time
            };
        }

        private static PlayerData Player(long can)
        {
            var player = new PlayerData();
            // The model's clock starts at Now before any data is filled in.
            PlayerState.UpdateState(player, null, Now);
            ResPlayerInfo info = PlayerInfo(can);
            player.SetBuildingData(info.BuildingList, true);
            player.RefreshPlayerInfo(info);
            return player;
        }

        private static ResPlayerInfo PlayerInfo(long can)
        {
            var info = new ResPlayerInfo { Data = new ProtoPlayerData { NickName = "Commander", Level = 1, Coord = new TileCoordinate() } };
            info.Data.Resources.Add(new ResourceMsg { Type = ResourceType.Can, Count = can });
            info.Data.Resources.Add(new ResourceMsg { Type = ResourceType.Steel, Count = 5000 });
            info.BuildingList.Add(new BuildingInfo { BuildingId = 1, TypeId = 101, Level = 1, Position = new TileCoordinate { X = 8, Z = 8 } });
            // The hospital has the player file's id: PlayerData keeps the first hospital it finds in a static field.
            info.BuildingList.Add(new BuildingInfo { BuildingId = 2, TypeId = 206, Level = 1, Position = new TileCoordinate { X = 14, Z = 10 } });
            return info;
        }
    }
}
