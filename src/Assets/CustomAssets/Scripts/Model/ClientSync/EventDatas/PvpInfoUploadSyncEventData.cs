/*
 * Carries the fields of a PvP result upload: battle id, winner and loser ids, and resource
 * messages, with no validation or update logic in this class.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas
{
    public class PvpInfoUploadSyncEventData : UserActionSyncEventData
    {

        public String BattleId;

        public Int64 WinId;

        public Int64 LoseId;
        public List<ResourceMsg> Resource;

        public PvpInfoUploadSyncEventData() : base()
        {
        }
    }
}
