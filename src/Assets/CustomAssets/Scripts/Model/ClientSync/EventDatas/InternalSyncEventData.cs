/*
 * Abstract base for internal sync events; it adds nothing to UserActionSyncEventData.
 */
namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public abstract class InternalSyncEventData : UserActionSyncEventData
    {
        protected InternalSyncEventData()
        {
            
        }
    }
}
