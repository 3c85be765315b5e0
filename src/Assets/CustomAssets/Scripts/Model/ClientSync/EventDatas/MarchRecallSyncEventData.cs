/*
 * Recalls a march: DirectUpdate passes the march id, item id and elapsed time to
 * MarchSyncManager.RecallMarch, and validation is left to the base class.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class MarchRecallSyncEventData : UserActionSyncEventData
    {
        public long MarchId;
        public long ItemId;
        public long PassTime;
        
        
        protected override void DirectUpdate(PlayerData playerData)
        {
            MarchSyncManager.RecallMarch(playerData, MarchId, ItemId, PassTime);
        }
    }
}
