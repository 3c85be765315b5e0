/*
 * Answers placement and unlock questions for a 50 by 50 city grid by combining the parsed tile map
 * with a player's buildings and unlocked areas. InitTileMap must run first, since every query
 * reads CityTileMapData. A cell is judged in a fixed order: a nonzero lock-tile entry rejects it,
 * then any other building whose footprint covers it marks it Occupied, and otherwise the Ground
 * tile's Gid cast to CityMapDataEnum decides; Occupied or Disable reject. The buildingUid argument
 * leaves one building out of the overlap test, so a building being moved does not collide with its
 * own current footprint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets._3rd.TiledSharp;
using Com.Albetro.Cod.Protocol;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.City
{
    public static class CityMap
    {

        public static CityTileMap CityTileMapData { get; private set; }

        /// <summary>
        /// Replaces the shared map; any query made before the first call fails on a null map.
        /// </summary>
        public static void InitTileMap(byte[] titleData)
        {                                                                                                 
            CityTileMapData = new CityTileMap(new MemoryStream(titleData));
        }

        public static bool CanPlace(PlayerData playerData, int x, int y, int buildingConfigId, long buildingUid)
        {
            return CanBuildOrPlace(playerData, x, y, buildingConfigId, buildingUid);
        }

        public static CityMapDataEnum GetTileType(int x, int y)
        {
            return (CityMapDataEnum) CityTileMapData.GetTileType(x, y).Gid;
        }

        /// <summary>
        /// Reads the area's semicolon-separated Require list and returns true when any listed area
        /// is already unlocked; e.g. "2;5" with area 5 unlocked gives true. A missing Require gives
        /// false, an unknown lockAreaId throws from the dictionary lookup, and a non-integer entry
        /// throws from int.Parse.
        /// </summary>
        public static bool CanUnLockArea(PlayerData playerData, int lockAreaId)
        {
            PropertyDict properties = CityTileMapData.LockAreaProperties[lockAreaId];
            if (!properties.ContainsKey("Require"))
            {
                return false;
            }

            string require = properties["Require"];
            string[] requireInfos = require.Split(';');
            return requireInfos.Select(int.Parse).Any(areaId => playerData.UnlockAreaHashSet.Contains(areaId));
        }

        /// <summary>
        /// Unlike CanPlace, this skips the lock-area test and checks bounds cell by cell, so it
        /// accepts positions inside still-locked areas as long as no other building or Disable tile
        /// is in the way.
        /// </summary>
        public static bool CanPlaceValidPos(PlayerData playerData, int x, int y, int buildingConfigId, long buildingUid)
        {
            BuildingBasic buildingCfg = GetGdsBuildingBasicItem(buildingConfigId);
            int width = buildingCfg.ModelAreaX;
            int height = buildingCfg.ModelAreaY;
            for (int dx = 0; dx < width; dx++)
            {
                for (int dy = 0; dy < height; dy++)
                {
                    if (x + dx < 0 || y + dy < 0 || x + dx >= 50 ||
                        y + dy >= 50)
                    {
                        return false;
                    }

                    CityMapDataEnum cityMapDataEnum;
                    cityMapDataEnum = GetCityMapDataEnum(playerData, x + dx, y + dy, buildingUid);
                    if (cityMapDataEnum == CityMapDataEnum.Occupied ||
                        cityMapDataEnum == CityMapDataEnum.Disable)
                    {
                        return false;
                    }
                }
            }
            
            return true;
        }
        private static BuildingBasic GetGdsBuildingBasicItem(int buildingConfigId)
        {
            return GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingConfigId);
        }
        
        /// <summary>
        /// Scans every building for each cell, so a footprint check costs cells times buildings
        /// config lookups.
        /// </summary>
        private static CityMapDataEnum GetCityMapDataEnum(PlayerData playerData, int x, int y, long buildingUid)
        {
            if (playerData.BuildingDic.Any((pair) =>
                buildingUid != pair.Value.BuildingId && IsOccupiedOnBuildingInfo(playerData, x, y, pair)))
            {
                return CityMapDataEnum.Occupied;
            }

            return (CityMapDataEnum) CityTileMapData.GetTileType(x, y).Gid;
        }
        /// <summary>
        /// Indexes the 50 by 50 lock array directly, so x or y outside 0..49 throws
        /// IndexOutOfRangeException; CanBuildOrPlace checks bounds before reaching this through
        /// IsNotValid.
        /// </summary>
        private static bool IsInLockArea(int x, int y)
        {
            bool isInLockArea = false;
            KeyValuePair<int, int> tilesetCoord = CityTileMapData.GetTileTmxCoordFromGameCoord(x, y);
            if (CityTileMapData.AllLockTileData[tilesetCoord.Key, tilesetCoord.Value] != 0)
            {
                isInLockArea = true;
            }

            return isInLockArea;
        }
        /// <summary>
        /// Position.Z serves as the grid y; the lookup throws when the id is not a key of
        /// BuildingDic.
        /// </summary>
        private static KeyValuePair<int, int> GetCoordFromUid(PlayerData playerData, long buildingId)
        {
            Dictionary<long, BuildingInfo> buildingDic = playerData.BuildingDic;
            if (buildingDic.ContainsKey(buildingId))
            {
                return new KeyValuePair<int, int>(buildingDic[buildingId].Position.X, buildingDic[buildingId].Position.Z);
            }

            throw new Exception("cann't find building buildingId=" + buildingId);
        }
        private static bool IsOccupiedOnBuildingInfo(PlayerData playerData, int x, int y, KeyValuePair<long, BuildingInfo> pair)
        {
            BuildingInfo building = pair.Value;
            BuildingBasic gdsBuildingBasicItem = GetGdsBuildingBasicItem(building.TypeId);
            // A building with no config entry never blocks a cell.
            if (gdsBuildingBasicItem == null)
            {
                return false;
            }

            int width = gdsBuildingBasicItem.ModelAreaX;
            int height = gdsBuildingBasicItem.ModelAreaY;
            KeyValuePair<int, int> buildingGameCoord;
            buildingGameCoord = GetCoordFromUid(playerData, building.BuildingId);

            int buildingGameCoordX = buildingGameCoord.Key;
            int buildingGameCoordY = buildingGameCoord.Value;

            // The footprint is inclusive from the origin: a 2 by 3 building at (10,20) covers x
            // 10..11 and y 20..22.
            bool isOccupiedOnBuildingInfo = x >= buildingGameCoordX && x <= buildingGameCoordX + width -1 && y >= buildingGameCoordY && y <= buildingGameCoordY + height -1;
            return isOccupiedOnBuildingInfo;
        }
        public static bool IsNotValid(PlayerData playerData, int x, int y, long buildingUid)
        {
            if (IsInLockArea(x, y))
            {
                return true;
            }

            CityMapDataEnum cityMapDataEnum = GetCityMapDataEnum(playerData, x, y, buildingUid);
            return (cityMapDataEnum == CityMapDataEnum.Occupied ||
                    cityMapDataEnum == CityMapDataEnum.Disable);
        }
        private static bool CanBuildOrPlace(PlayerData playerData, int x, int y, int buildingConfigId, long buildingUid)
        {
            BuildingBasic buildingCfg = GetGdsBuildingBasicItem(buildingConfigId);
            int width = buildingCfg.ModelAreaX;
            int height = buildingCfg.ModelAreaY;

            // Rejects footprints that run past the grid edge; e.g. x 48 with width 3 reaches 50
            // and fails.
            if (x < 0 || y < 0 || x + width - 1 >= 50 ||
                y + height - 1 >= 50)
            {
                return false;
            }


            for (int dx = 0; dx < width; dx++)
            {
                for (int dy = 0; dy < height; dy++)
                {
                    if (IsNotValid(playerData, x + dx, y + dy, buildingUid))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
