/*
 * Finishes an area unlock: validation is only the base check, and DirectUpdate marks the area
 * complete and stores it in the player data.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class InternalAreaUnlockFinishSyncEventData : InternalSyncEventData
    {
        public UnlockingAreaInfo UnlockingAreaInfo;

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData)) return false;
            return true;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // Elapsed time is set equal to the total time before the store, so the stored record
            // is already finished.
            UnlockingAreaInfo.PassTime = UnlockingAreaInfo.TotalTime;
            playerData.UpdateUnlockingAreaInfo(UnlockingAreaInfo);
        }
    }
}
