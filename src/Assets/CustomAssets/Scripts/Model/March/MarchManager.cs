/*
 * Keeps march state on the client between server pushes. RegisterEvents hooks the push commands so
 * that the player's own marches go into PlayerData and everyone else's into a local dictionary,
 * and each push also posts an event. Update advances every march's PassTime by the frame time,
 * clamped at its TotalTime, and drops the player's own marches that have come home.
 * GetMarchInfoByPoint searches both sets by destination.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Assets.CustomAssets.Scripts.Model.March
{
    /// <summary>
    /// The marches on the world map: the player's own, kept in PlayerData with the server's pushes of
    /// them, and the others' that the server pushes. Each moves on every frame; the player's own is
    /// gone once it is back home.
    /// </summary>
    public class MarchManager : NoObjSingleton<MarchManager>
    {
        /// <summary>
        /// Other players' marches keyed by MarchId; an update for a known MarchId replaces the
        /// stored one.
        /// </summary>
        private readonly Dictionary<long, MarchInfo> _pushedMarches = new Dictionary<long, MarchInfo>();

        /// <summary>
        /// The handlers reach the manager through Instance, so the pushed dictionary is the
        /// singleton's.
        /// </summary>
        public static void RegisterEvents()
        {
            var client = NoObjSingleton<PomeloClient>.Instance;
            client.On(CmdType.PushMyMarchInfo, data =>
            {
                var march = PushMyMarchInfo.Parser.ParseFrom(data).MarchInfo;
                // The times on the client's clock: the wire carries only the total and the time passed.
                march.EndTime = Utility.GetServerTime() + march.TotalTime - march.PassTime;
                // Worked example: server time 10000, TotalTime 6000, PassTime 2000 gives EndTime
                // 14000 and StartTime 8000.
                march.StartTime = march.EndTime - march.TotalTime;
                // Adds the march or replaces the one with the same MarchId.
                PlayerModel.PlayerData.MarchInfoData[march.MarchId] = march;
                Utility.SafePostEvent(EventHelper.OnMyMarchInfoUpdate, march);
            });
            client.On(CmdType.PushMyMarchList, data => PlayerModel.PlayerData.SetMarchInfoData(PushMyMarchList.Parser.ParseFrom(data).MyMarchList));
            client.On(CmdType.PushOtherMarchUpdate, data =>
            {
                var march = PushOtherMarchUpdate.Parser.ParseFrom(data).MarchInfo;
                Instance.SetPushedMarch(march);
                Utility.SafePostEvent(EventHelper.OnOtherMarchUpdate, march);
            });
            client.On(CmdType.PushOtherMarchAdd, data =>
            {
                // Copies the pushed map into a plain Dictionary, the object the OnOtherMarchAdd
                // listeners receive.
                var marches = new Dictionary<long, MarchInfo>(PushOtherMarchAdd.Parser.ParseFrom(data).OtherMarchList);
                foreach (var march in marches.Values)
                {
                    Instance.SetPushedMarch(march);
                }
                Utility.SafePostEvent(EventHelper.OnOtherMarchAdd, marches);
            });
            client.On(CmdType.PushOtherMarchDel, data =>
            {
                // Removing an Id that is not stored does nothing; listeners still get every Id in
                // the push.
                var marchIds = PushOtherMarchDel.Parser.ParseFrom(data).MarchId.ToList();
                foreach (var marchId in marchIds)
                {
                    Instance._pushedMarches.Remove(marchId);
                }
                Utility.SafePostEvent(EventHelper.OnOtherMarchRemove, marchIds);
            });
        }

        public void Update()
        {
            // Frame time in whole milliseconds, truncated: a 0.0167 s frame adds 16.
            var passed = (long)(Time.deltaTime * 1000);
            foreach (var march in _pushedMarches.Values)
            {
                // Clamped so PassTime never exceeds TotalTime: TotalTime 5000 and PassTime 4990
                // plus 16 gives 5000.
                march.PassTime = System.Math.Min(march.TotalTime, march.PassTime + passed);
            }
            var myMarches = PlayerModel.PlayerData.MarchInfoData;
            // Before any march data is held, only the others' marches move.
            if (myMarches == null)
            {
                return;
            }
            // Iterates over a snapshot because the loop removes entries from the dictionary it
            // walks.
            foreach (var march in myMarches.Values.ToList())
            {
                march.PassTime = System.Math.Min(march.TotalTime, march.PassTime + passed);
                // Only a returning march that has used its whole time is dropped; marches in other
                // states stop at TotalTime and stay.
                if (march.MarchState == MarchState.GoBack && march.PassTime >= march.TotalTime)
                {
                    myMarches.Remove(march.MarchId);
                    Utility.SafePostEvent(EventHelper.OnMyMarchInfoRemove, march.MarchId);
                    Utility.SafePostEvent(EventHelper.OnMarchQueueDelete);
                }
            }
        }

        /// <summary>
        /// The march, the player's own first, that stands at or heads for the point, or null.
        /// </summary>
        public MarchInfo GetMarchInfoByPoint(TilePoint coord)
        {
            var myMarches = PlayerModel.PlayerData.MarchInfoData;
            // The player's own marches come first, so they win over another player's march to the
            // same point.
            var marches = myMarches == null ? _pushedMarches.Values : myMarches.Values.Concat(_pushedMarches.Values);
            return marches.FirstOrDefault(march => coord.Equals(new TilePoint(march.To)));
        }

        /// <summary>
        /// Used by both the update and add pushes; a later push for a MarchId overwrites the
        /// earlier one.
        /// </summary>
        private void SetPushedMarch(MarchInfo march)
        {
            _pushedMarches[march.MarchId] = march;
        }
    }
}
