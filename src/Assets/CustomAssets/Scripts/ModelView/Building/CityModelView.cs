/*
 * Keeps process-wide static registries of building views in the city, decoration buildings held in
 * the package, and lock areas, with lookups over them. Buildings are keyed by their long id and
 * lock areas by int id, and every lookup returns null when nothing matches. While a CityModelView
 * is enabled, it listens for decoration placement and drops the placed building from the package
 * dictionary. PackageDecorationBuilding is the counterpart that adds a view to that dictionary and
 * hides it.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.Building
{
    public class CityModelView : ModelViewBase
    {
        public static Dictionary<long, BuildingBaseModelView> CityBuildingBaseModelViewDic = new Dictionary<long, BuildingBaseModelView>();

        /// <summary>
        /// Replaces the entry that sits at the same X/Y coordinates under a different id with the
        /// given view, stored under its own id. When several entries match, the last one iterated
        /// wins. If none match, nothing is added.
        /// </summary>
        public void RemoveBuildingBaseModelViewByCoord(BuildingBaseModelView buildingBaseModelView)
        {
            long key = -1;
            foreach(KeyValuePair<long, BuildingBaseModelView> item in CityBuildingBaseModelViewDic)
            {
                if(buildingBaseModelView.XCoord == item.Value.XCoord && buildingBaseModelView.YCoord == item.Value.YCoord)
                {
                    if(item.Key != buildingBaseModelView.Id)
                    {
                        key = item.Key;
                    }
                }
            }

            // Removal and insertion happen after the loop because changing the dictionary while
            // enumerating it throws.
            if(key != -1)
            {
                CityBuildingBaseModelViewDic.Remove(key);
                CityBuildingBaseModelViewDic[buildingBaseModelView.Id] = buildingBaseModelView;
            }
        }
        
        public static Dictionary<long, BuildingBaseModelView> PackageDecorationBuildingBaseModelViewDic = new Dictionary<long, BuildingBaseModelView>();
        /// <summary>
        /// Stores the view under its id, replacing any earlier one, and hides its game object until
        /// it is placed.
        /// </summary>
        public static void PackageDecorationBuilding(BuildingBaseModelView buildingBaseModelView)
        {
            PackageDecorationBuildingBaseModelViewDic[buildingBaseModelView.Id] = buildingBaseModelView;
            buildingBaseModelView.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// The strict comparison keeps the first building found among equal levels: levels 2, 5, 5
        /// return the first level-5 view. The result is null when no building of that type has a
        /// level above -1.
        /// </summary>
        public static BuildingBaseModelView GetMaxLevelBuildingBaseModelViewByTypeId(int typeId)
        {
            int maxLevel = -1;
            BuildingBaseModelView temp = new BuildingBaseModelView();
            foreach(BuildingBaseModelView item in CityBuildingBaseModelViewDic.Values)
            {
                if(item.BuildingTypeId == typeId)
                {
                    if(maxLevel < item.Level)
                    {
                        maxLevel = item.Level;
                        temp = item;
                    }
                }
            }

            if(maxLevel == -1)
            {
                return null;
            }
            else
            {
                return temp;
            }
        }
        
        public static BuildingBaseModelView GetBuildingBaseModelViewByUId(long buildingUid)
        {
            if(CityBuildingBaseModelViewDic.ContainsKey(buildingUid))
            {
                return CityBuildingBaseModelViewDic[buildingUid];
            }

            return null;
        }
        
        public static Dictionary<int, LockAreaModelView> LockAreaModelViewDic = new Dictionary<int, LockAreaModelView>();
        public static LockAreaModelView GetLockAreaModelViewById(int id)
        {
            if(LockAreaModelViewDic.ContainsKey(id))
            {
                return LockAreaModelViewDic[id];
            }

            return null;
        }
        
        public static Dictionary<long, BuildingBaseModelView> TempBuildingBaseModelViewDic = new Dictionary<long, BuildingBaseModelView>();
        
        /// <summary>
        /// Picks the upgrading building whose EndTime minus the current server time is smallest.
        /// For example, end times 100 and 150 at server time 50 give 50 and 100, so the first is
        /// chosen. The result is null if no building is upgrading.
        /// </summary>
        public static BuildingBaseModelView GetMinUpgradeTimeBuildingBaseModelView()
        {
            BuildingBaseModelView buildingBaseModelView = null;
            var minUpgradeTime = long.MaxValue;
            foreach (var item in CityBuildingBaseModelViewDic.Values)
            {
                if (item.IsUpgrading && item.EndTime - Utility.GetServerTime() < minUpgradeTime)
                {
                    buildingBaseModelView = item;
                    minUpgradeTime = item.EndTime - Utility.GetServerTime();
                }
            }
            return buildingBaseModelView;
        }

        protected void OnEnable()
        {
            EventHelper.DecorationBuildingPlaceAction += OnDecorationBuildingPlace;
        }

        protected void OnDisable()
        {
            EventHelper.DecorationBuildingPlaceAction -= OnDecorationBuildingPlace;
        }

        private void OnDecorationBuildingPlace(BuildingInfo obj)
        {
            PackageDecorationBuildingBaseModelViewDic.Remove(obj.BuildingId);
        }
    }
}
