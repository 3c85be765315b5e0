using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    /// <summary>
    /// Calls back a march that is collecting or stationed on the world map.
    /// </summary>
    public class WorldMarchReturnSyncEventData : UserActionSyncEventData
    {
        public long MarchId;

        public override bool IsEventValid(PlayerData playerData)
        {
            return base.IsEventValid(playerData) && MarchSyncManager.CheckReturnMarch(playerData, MarchId);
        }

        protected override void DirectUpdate(PlayerData playerData)
        {
            MarchSyncManager.ReturnMarch(playerData, MarchId);
        }
    }
}
