/*
 * Dismisses wounded soldiers: the request is accepted only when the base check passes and
 * HospitalManager.CheckDimissedSoldier returns Success, and DirectUpdate then has
 * HospitalManager.DimissedSoldier apply it to the player data.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class DimissedSoldierSyncEventData : UserActionSyncEventData
    {
        public ReqWoundedSoldierDimissed ReqDimissedSoldier;

        public override bool IsEventValid(PlayerData playerData)
        {
            if(!base.IsEventValid(playerData)) return false;

            var result = HospitalManager.CheckDimissedSoldier(playerData, ReqDimissedSoldier);
            // The result code is used only as pass or fail.
            if(CmdWrapper.Types.ResultCode.Success != result) return false;

            return true;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            HospitalManager.DimissedSoldier(playerData, ReqDimissedSoldier);
        }
    }
}
