/*
 * Holds the list of mail ids whose rewards are taken; this class adds only that field and a
 * constructor.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;


namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    //领取奖励
    public class TakeRewardSyncEventData : UserActionSyncEventData
    {
        public List<String> MailIds;

        public TakeRewardSyncEventData() : base()
        {
        }
    }
}
