using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync.City;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Building
{
    /// <summary>
    /// The city scene's root: lays out the player's buildings and the locked areas when the scene
    /// starts, and puts new buildings and stored decorations on the map for the player to place.
    /// </summary>
    public class CityView : MonoBehaviour
    {
        /// <summary>
        /// Which kind of model the UI's preview shows.
        /// </summary>
        public static UIModelType CurUiModelType;

        /// <summary>
        /// Set by a guide step: the next building from the list goes to GuideSetCoord.
        /// </summary>
        public static bool GuideSetPos;
        public static TileCoordinate GuideSetCoord;

        private const int MapSize = 50;
        private static CityView _instance;

        [SerializeField]
        protected GameObject BuildingPrefab;
        [SerializeField]
        protected GameObject LockAreaPrefab;

        protected void Awake()
        {
            _instance = this;
        }

        protected void Start()
        {
            foreach (var buildingInfo in PlayerModel.PlayerData.BuildingDic.Values)
            {
                var building = AddBuilding(buildingInfo);
                CityModelView.CityBuildingBaseModelViewDic[buildingInfo.BuildingId] = building;
                if (PlayerModel.PlayerData.PackageDecorationBuildingDic.ContainsKey(buildingInfo.BuildingId))
                {
                    CityModelView.PackageDecorationBuilding(building);
                }
            }
            var cityModelView = GetComponent<CityModelView>();
            foreach (var area in CityMap.CityTileMapData.LockAreaProperties)
            {
                if (PlayerModel.PlayerData.HasUnlockArea(area.Key))
                {
                    continue;
                }
                var lockArea = Utility.AddChildGameObjectAsLastSibling(LockAreaPrefab, transform, "area_" + area.Key).GetComponent<LockAreaModelView>();
                var coord = CityMap.CityTileMapData.GetGameCoordFromTileTmxCoord(int.Parse(area.Value["Left"]), int.Parse(area.Value["Bottom"]));
                int height = int.Parse(area.Value["Height"]);
                lockArea.transform.localPosition = new Vector3(coord.Key, 0, coord.Value - height + 1);
                lockArea.SetAreaSize(int.Parse(area.Value["Width"]), height, area.Key);
                lockArea.SetCityModelView(cityModelView);
                CityModelView.LockAreaModelViewDic[area.Key] = lockArea;
            }
        }

        protected void OnDestroy()
        {
            CityModelView.CityBuildingBaseModelViewDic.Clear();
            CityModelView.TempBuildingBaseModelViewDic.Clear();
            CityModelView.PackageDecorationBuildingBaseModelViewDic.Clear();
            CityModelView.LockAreaModelViewDic.Clear();
        }

        public static void CreateBuildingByTypeId(int typeId)
        {
            var coord = FindPlace(typeId);
            if (coord != null)
            {
                CreateBuildingByTypeId(typeId, coord, Utility.GetServerTime());
            }
        }

        /// <summary>
        /// The new building waits at coord, selected, until its menu builds it or cancels it; until
        /// the build is under way it goes by tempId.
        /// </summary>
        public static void CreateBuildingByTypeId(int typeId, TileCoordinate coord, long tempId)
        {
            CancleInitBuilding();
            var buildingInfo = new BuildingInfo { BuildingId = tempId, TypeId = typeId, Level = 1, Position = coord };
            var building = _instance.AddBuilding(buildingInfo);
            building.SetInitData(buildingInfo);
            CityModelView.TempBuildingBaseModelViewDic[tempId] = building;
            building.Select = true;
        }

        /// <summary>
        /// Takes a decoration of this type out of storage and puts it on a free place, selected,
        /// for its menu to place it.
        /// </summary>
        public static void PlaceDecorationBuildingByTypeId(int typeId)
        {
            foreach (var buildingInfo in PlayerModel.PlayerData.PackageDecorationBuildingDic.Values)
            {
                if (buildingInfo.TypeId != typeId)
                {
                    continue;
                }
                var coord = FindPlace(typeId);
                if (coord == null)
                {
                    return;
                }
                BuildingBaseModelView building;
                if (CityModelView.PackageDecorationBuildingBaseModelViewDic.TryGetValue(buildingInfo.BuildingId, out building))
                {
                    CityModelView.PackageDecorationBuildingBaseModelViewDic.Remove(buildingInfo.BuildingId);
                }
                else
                {
                    building = _instance.AddBuilding(buildingInfo);
                    CityModelView.CityBuildingBaseModelViewDic[buildingInfo.BuildingId] = building;
                }
                building.gameObject.SetActive(true);
                building.SetMovingCoord(coord.X, coord.Z);
                building.WaitToPlace = true;
                return;
            }
        }

        /// <summary>
        /// Takes the new building that is waiting to be built off the map.
        /// </summary>
        public static void CancleInitBuilding()
        {
            foreach (var building in CityModelView.TempBuildingBaseModelViewDic.Values)
            {
                building.Init = false;
                building.Select = false;
                Destroy(building.gameObject);
            }
            CityModelView.TempBuildingBaseModelViewDic.Clear();
        }

        private BuildingBaseModelView AddBuilding(BuildingInfo buildingInfo)
        {
            var building = Utility.AddChildGameObjectAsLastSibling(BuildingPrefab, transform, "building_" + buildingInfo.BuildingId).GetComponent<BuildingBaseModelView>();
            building.SetData(buildingInfo);
            return building;
        }

        // The first free place, row by row, where the building fits.
        private static TileCoordinate FindPlace(int typeId)
        {
            for (int y = 0; y < MapSize; y++)
            {
                for (int x = 0; x < MapSize; x++)
                {
                    if (CityMap.CanPlace(PlayerModel.PlayerData, x, y, typeId, -1))
                    {
                        return new TileCoordinate { X = x, Z = y };
                    }
                }
            }
            return null;
        }
    }
}
