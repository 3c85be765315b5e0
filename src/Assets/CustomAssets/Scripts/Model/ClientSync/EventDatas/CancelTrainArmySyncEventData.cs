/*
 * Cancels an army queue. GetUserAction returns a cancel command for the first queue in
 * ArmyQueueDic whose status is anything other than Training, or null if there is none.
 * IsEventValid runs the base check and then ArmyManager.CheckCancelQueueCondition, and
 * DirectUpdate passes the notify to ArmyManager.CancelTrainQueue.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class CancelTrainArmySyncEventData : UserActionSyncEventData
    {
        public NotifyArmsQueueCancel NotifyArmsQueueCancel;

        public override bool IsEventValid(PlayerData playerData)
        {
            if(!base.IsEventValid(playerData)) return false;
            
            var result = ArmyManager.CheckCancelQueueCondition(playerData, NotifyArmsQueueCancel);
            // Any result other than Success rejects the cancel.
            if(CmdWrapper.Types.ResultCode.Success != result) return false;
            
            return true;
        }

        public override CmdWrapper GetUserAction(PlayerData playerData)
        {
            foreach (var armyQueue in playerData.ArmyQueueDic)
            {
                if (armyQueue.Value.Status != ArmyQueue.Types.ArmyQueueStatus.Training)
                {
                    // The dictionary key becomes the QueueId, and the loop stops at the first
                    // matching queue, so one call issues at most one cancel.
                    var notify = new NotifyArmsQueueCancel()
                    {
                        QueueId = armyQueue.Key,
                    };

                    var userAction = new CmdWrapper()
                    {
                        CmdType = CmdWrapper.Types.CmdType.NotifyArmsQueueCancel,
                        CmdData = notify.ToByteString(),
                    };
                    Console.WriteLine(playerData.GetPlayerInfo().Data.PlayerId);
                    Console.WriteLine(notify);
                    return userAction;
                }
            }

            return null;
        }
        protected override void DirectUpdate(PlayerData playerData)
        {
            ArmyManager.CancelTrainQueue(playerData, NotifyArmsQueueCancel);
        }
    }
}
