/*
 * Completes a building upgrade: it clears the upgrade flag, raises the level by one, checks unlock
 * tips, stores the record and posts an event.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class InternalBuildingUpgradeFinishSyncEventData : InternalSyncEventData
    {
        public BuildingInfo BuildingInfo;
        protected override void DirectUpdate(PlayerData playerData)
        {
            BuildingInfo.IsUpgrade = false;
            BuildingInfo.Level++;
            playerData.CheckUnlockTips(BuildingInfo);
            playerData.UpdateBuildingInfo(BuildingInfo);
            // A new level of 1 means the building came from level 0, so build-finished is posted;
            // any higher level posts upgrade-finished.
            FunUtil.SafePostEvent(BuildingInfo.Level == 1 ? EventHelper.BuildingFinishBuildAction : EventHelper.BuildingFinishUpgradeAction, BuildingInfo);
        }
    }
}
