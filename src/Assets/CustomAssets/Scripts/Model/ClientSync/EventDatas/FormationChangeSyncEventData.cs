/*
 * Carries a RectInfoList for a formation change and adds no behaviour.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class FormationChangeSyncEventData : UserActionSyncEventData
    {
        public RectInfoList RectInfoList;
    }
}
