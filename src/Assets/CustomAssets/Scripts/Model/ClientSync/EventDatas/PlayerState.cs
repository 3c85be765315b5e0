using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// Moves the player's state forward to a time: every timed change that falls due by then
    /// (finished builds, unlocks, trained or treated soldiers) happens first, each at its own
    /// time and in order, then the player's own action, if any, happens at that time.
    /// </summary>
    public static class PlayerState
    {
        public static void UpdateState(PlayerData playerData, SyncEventData syncEventData, long updateTime)
        {
            InternalSyncEventData internalEvent;
            while ((internalEvent = playerData.GetNextInternalEvent(updateTime)) != null)
            {
                playerData.NormalUpdateState(internalEvent.UpdateTime);
                internalEvent.UpdateStateWithEvent(playerData);
            }

            playerData.NormalUpdateState(updateTime);
            if (syncEventData != null)
            {
                syncEventData.UpdateStateWithEvent(playerData);
            }
        }
    }
}
