/*
 * Carries the ids of the mails to mark and their mail type; it adds no logic.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class MarkMailSyncEventData : UserActionSyncEventData
    {
        public List<string> MailIds;
        public MailType Type;
    }
}
