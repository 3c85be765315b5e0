/*
 * Singleton wrapper over the local player's city data: the building, package decoration and area
 * collections are read live from PlayerModel.PlayerData on every access. PlayerId holds the owner
 * set through SetCityOwner, and IsMyCity compares it with the local player's Id.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.Building
{
    public class CityModel : NoObjSingleton<CityModel>
    {
        public Dictionary<long, BuildingInfo> MyBuildingInfoDic
        {
            get { return PlayerModel.PlayerData.BuildingDic; }
        }
        public Dictionary<long, BuildingInfo> MyPackageDecorationBuildingDic
        {
            get { return PlayerModel.PlayerData.PackageDecorationBuildingDic; }
        }
        public HashSet<int> UnlockAreaBlocklist
        {
            get { return PlayerModel.PlayerData.UnlockAreaHashSet; }
        }

        public Dictionary<int, UnlockingAreaInfo> UnlockingAreaDic
        {
            get { return PlayerModel.PlayerData.UnlockingAreaDic; }
        }

        public long PlayerId { get; private set; }

        public bool IsMyCity
        {
            get { return PlayerId == PlayerModel.PlayerData.Id; }
        }

        public void SetCityOwner(long playerId)
        {
            PlayerId = playerId;
        }

        /// <summary>
        /// Scans the whole building dictionary and counts entries whose TypeId equals id; e.g. two
        /// buildings with TypeId 7 give 2, and no match gives 0.
        /// </summary>
        public int GetBuildingCountByBasicId(int id)
        {
            return MyBuildingInfoDic.Count(key => key.Value.TypeId == id);
        }

    }
}
