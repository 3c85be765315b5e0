/*
 * Carries a hero id, an item id and a count for a hero level-up action.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class HeroLevelUpSyncEventData : UserActionSyncEventData
    {
        public long HeroKeyId;
        public long ItemUUid;
        public int Num;
    }
}
