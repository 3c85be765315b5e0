/*
 * Holds a soldier-treatment request with its gold cost and planned resource use, validates it
 * through HospitalManager, and applies it to the player's local data.
 */
using UFramework;
using Com.Albetro.Cod.Protocol;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class TreatSoldierSyncEventData : UserActionSyncEventData
    {
        public ReqCureSoldierApply ReqTreatSoldier;

        public long NumGoldConsume;

        public Dictionary<ResourceType, long> MapResWillUse;

        /// <summary>
        /// Set by IsEventValid to the hospital check's result code, so the reason for a rejection
        /// can still be read afterwards.
        /// </summary>
        public CmdWrapper.Types.ResultCode Condition;

        public TreatSoldierSyncEventData()
        {
        }

        public override bool IsEventValid(PlayerData playerData)
        {
            if (!base.IsEventValid(playerData))
            {
                return false;
            }
            Condition = HospitalManager.CheckTreatCondition(playerData, ReqTreatSoldier, NumGoldConsume);
            if (Condition != CmdWrapper.Types.ResultCode.Success)
            {
                return false;
            }
            return true;
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            // Passes on the same gold amount used in the check; MapResWillUse is used only here
            // and not in validation.
            HospitalManager.TreatSoldier(playerData, ReqTreatSoldier, NumGoldConsume, MapResWillUse);
        }
    }
}
