/*
 * Base for synced events. An event is valid only if its UpdateTime is not older than the player's.
 * UpdateStateWithEvent requires an exact time match, or it throws InvalidOperationException. It
 * then runs the subclass's DirectUpdate and appends the event to SyncEventDataList.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public abstract class SyncEventData
    {
        public long UpdateTime;

        protected SyncEventData()
        { }

        public virtual bool IsEventValid(PlayerData playerData)
        {
            return UpdateTime >= playerData.UpdateTime;
        }

        public virtual void ProcessInvalidEvent(PlayerData playerData)
        {
        }

        public virtual void UpdateStateWithEvent(PlayerData playerData)
        {
            if (playerData.UpdateTime != UpdateTime)
                throw new System.InvalidOperationException();

            this.DirectUpdate(playerData);
            playerData.SyncEventDataList.Add(this);
        }

        protected abstract void DirectUpdate(PlayerData playerData);
    }
}
