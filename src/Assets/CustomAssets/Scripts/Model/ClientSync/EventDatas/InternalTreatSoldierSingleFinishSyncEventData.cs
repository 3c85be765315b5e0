/*
 * Accounts for one treated soldier in a treatment queue. Each call advances the queue, passes one
 * soldier of that army to TreatFinish, adds it to the army and posts an event; a queue with no
 * units left goes idle and is stored.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class InternalTreatSoldierSingleFinishSyncEventData : InternalSyncEventData
    {
        public ArmyQueue ArmyQueueInfo;

        protected override void DirectUpdate(PlayerData playerData)
        {
            ArmyQueueInfo.UpdateTime = playerData.UpdateTime;
            ArmyQueueInfo.PassTime += ArmyQueueInfo.SingleTime;
            ArmyQueueInfo.LeftCount--;

            // TreatFinish is called before AddArmy, each for the same army id and a count of one.
            playerData.TreatFinish(ArmyQueueInfo.ArmyId, 1);
            
            playerData.AddArmy(ArmyQueueInfo.ArmyId, 1);
            
            FunUtil.SafePostEvent(EventHelper.TreatSoldierSingleFinishedAction, ArmyQueueInfo);
            
            if (ArmyQueueInfo.LeftCount <= 0)
            {
                ArmyQueueInfo.Status = ArmyQueue.Types.ArmyQueueStatus.TrainIdle;
                playerData.UpdateTreatSoldierQueueInfo(ArmyQueueInfo);
            }
            
        }
    }
}
