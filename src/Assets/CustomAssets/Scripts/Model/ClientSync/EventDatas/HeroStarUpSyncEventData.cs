/*
 * Carries only the id of the hero to star up and adds no logic.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class HeroStarUpSyncEventData : UserActionSyncEventData
    {
        public long HeroKeyId;
    }
}
