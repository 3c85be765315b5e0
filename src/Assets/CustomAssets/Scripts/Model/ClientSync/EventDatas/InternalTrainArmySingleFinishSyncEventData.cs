/*
 * Accounts for one trained unit of an army queue: each call adds one soldier and advances the
 * queue, and once no units are left the queue goes idle and is stored.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class InternalTrainArmySingleFinishSyncEventData : InternalSyncEventData
    {
        public ArmyQueue ArmyQueueInfo;

        protected override void DirectUpdate(PlayerData playerData)
        {
            ArmyQueueInfo.UpdateTime = playerData.UpdateTime;
            ArmyQueueInfo.PassTime += ArmyQueueInfo.SingleTime;
            ArmyQueueInfo.LeftCount--;

            playerData.AddArmy(ArmyQueueInfo.ArmyId, 1);
            
            FunUtil.SafePostEvent(EventHelper.ArmyQueueSingleFinishedAction, ArmyQueueInfo);

            // With LeftCount at 1 the decrement reaches 0 and the queue turns TrainIdle; the
            // single-finish event has already been posted by then.
            if (ArmyQueueInfo.LeftCount <= 0)
            {
                ArmyQueueInfo.Status = ArmyQueue.Types.ArmyQueueStatus.TrainIdle;
                playerData.UpdateArmyQueueInfo(ArmyQueueInfo);
            }
        }
    }
}
