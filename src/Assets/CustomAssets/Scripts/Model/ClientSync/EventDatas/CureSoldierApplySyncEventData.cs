/*
 * Holds an army list and an integer IsGold value for a soldier cure action, with no logic of its
 * own.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class CureSoldierApplySyncEventData : UserActionSyncEventData
    {
        public List<ArmyInfo> ArmsInfo;
        public int IsGold;
    }
}
