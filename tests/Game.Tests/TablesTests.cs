/*
 * Checks that GdsManager, filled from the shipped tables by the WithTables base, answers lookups
 * with the rows those tables hold. It also checks the two misses: a missing id gives null, and a
 * missing translation key comes back unchanged.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Xunit;

namespace Game.Tests
{
    public class TablesTests : WithTables
    {
        [Fact]
        public void InitGdsLoadsTheShippedTables()
        {
            var gds = GdsManager.Instance;

            Assert.True(gds.LoadGdsFinish);
            Assert.Equal(2, gds.GetGds<GdsSetting>().GetItemById(1).TrainQueueNum);
            Assert.Equal(3, gds.GetGds<GdsBuildingBasic>().GetItemById(101).MaxLevel);
            // The building level table takes two keys, a building id and a level, here building
            // 206 at level 2.
            Assert.Equal("41;1000", gds.GetGds<GdsBuildingLevel>().GetItemById(206, 2).Buff);
            Assert.Equal(201, gds.GetGds<GdsArmsData>().GetItemById(10101).HostBuilding);
            Assert.Equal("SpeedItem", gds.GetGds<GdsItem>().GetItemById(1001).Behavior);
            Assert.Equal(new[] { 2, 3 }, gds.GetGds<GdsHeroList>().GetItemById(101).WeaponType);
            Assert.Equal(250, gds.GetGds<GdsHeroLevelData>().GetItemById(2).HeroExp);
            Assert.Equal("Command Center", gds.GetValueFunc("Building_Name_101"));
        }

        [Fact]
        public void MissingIdsGiveNullAndUntranslatedKeysThemselves()
        {
            var gds = GdsManager.Instance;

            // Building 101 has a MaxLevel of 3, so its level 4 has no row even though the building
            // exists.
            Assert.Null(gds.GetGds<GdsBuildingLevel>().GetItemById(101, 4));
            Assert.Null(gds.GetGds<GdsBuildingLevel>().GetItemById(999, 1));
            Assert.Null(gds.GetGds<GdsArmsData>().GetItemById(1));
            Assert.Null(gds.GetGds<GdsBuildingLimit>().GetLimitDicByTypeId(101));
            // An unknown key returns itself, so missing text shows up as its key rather than as an
            // empty string.
            Assert.Equal("No_Such_Key", gds.GetValueFunc("No_Such_Key"));
        }
    }
}
