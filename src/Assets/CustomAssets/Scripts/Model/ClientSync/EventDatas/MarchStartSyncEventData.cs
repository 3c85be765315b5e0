/*
 * Starts a march: IsEventValid adds MarchSyncManager.CheckMarchEngouch to the base check, and
 * DirectUpdate starts the march and then posts OnMyMarchInfoAdd with the same MarchInfo.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class MarchStartSyncEventData : UserActionSyncEventData
    {
        public MarchInfo March;
        
        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData)) return false;
            // This check takes only the player data, so it does not look at the March being
            // started.
            var result = MarchSyncManager.CheckMarchEngouch(playerData);
            if (result != CmdWrapper.Types.ResultCode.Success) return false;

            return true;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            MarchSyncManager.StartMarch(playerData, this.March);
            FunUtil.SafePostEvent(EventHelper.OnMyMarchInfoAdd, this.March);
        }
    }
}
