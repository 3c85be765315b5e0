/*
 * Applies a march queue change: validation is only the base check, and DirectUpdate passes Queue
 * to MarchSyncManager.ChangeMarchQueue and then posts OnQueueInfoChanged with no payload.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

public class InternalMarchQueueSyncEventData : Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas.UserActionSyncEventData
{
    public string Qid;

    public QueueInfo Queue;

    public override bool IsEventValid(PlayerData playerData)
    {
        if (!base.IsEventValid(playerData)) return false;

        return true;
    }

    protected override void DirectUpdate(PlayerData playerData)
    {
        // The queue is changed before the event is posted.
        MarchSyncManager.ChangeMarchQueue(playerData, Queue);
        FunUtil.SafePostEvent(Assets.CustomAssets.Scripts.Model.ClientSync.EventHelper.OnQueueInfoChanged);
    }
}
