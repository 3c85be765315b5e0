/*
 * Carries only the id of the hero whose rank is raised.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class HeroRankUpSyncEventData : UserActionSyncEventData
    {
        public long HeroKeyId;
    }
}
