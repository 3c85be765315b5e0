using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace Assets.CustomAssets.Scripts.Model.March
{
    /// <summary>
    /// The marches on the world map, the player's own and the others' that the server pushes,
    /// each moved on every frame until it reaches its target.
    /// </summary>
    public class MarchManager : NoObjSingleton<MarchManager>
    {
        private readonly Dictionary<long, MarchInfo> _marches = new Dictionary<long, MarchInfo>();

        public static void RegisterEvents()
        {
            var client = NoObjSingleton<PomeloClient>.Instance;
            client.On(CmdType.PushMyMarchInfo, data =>
            {
                var march = PushMyMarchInfo.Parser.ParseFrom(data).MarchInfo;
                Instance.SetMarch(march);
                Utility.SafePostEvent(EventHelper.OnMyMarchInfoUpdate, march);
            });
            client.On(CmdType.PushOtherMarchUpdate, data =>
            {
                var march = PushOtherMarchUpdate.Parser.ParseFrom(data).MarchInfo;
                Instance.SetMarch(march);
                Utility.SafePostEvent(EventHelper.OnOtherMarchUpdate, march);
            });
            client.On(CmdType.PushMyMarchList, data => Instance.SetMarches(PushMyMarchList.Parser.ParseFrom(data).MyMarchList.Values));
            client.On(CmdType.PushOtherMarchAdd, data =>
            {
                var marches = new Dictionary<long, MarchInfo>(PushOtherMarchAdd.Parser.ParseFrom(data).OtherMarchList);
                Instance.SetMarches(marches.Values);
                Utility.SafePostEvent(EventHelper.OnOtherMarchAdd, marches);
            });
            client.On(CmdType.PushOtherMarchDel, data =>
            {
                var marchIds = PushOtherMarchDel.Parser.ParseFrom(data).MarchId.ToList();
                foreach (var marchId in marchIds)
                {
                    Instance._marches.Remove(marchId);
                }
                Utility.SafePostEvent(EventHelper.OnOtherMarchRemove, marchIds);
            });
        }

        public void Update()
        {
            var passed = (long)(Time.deltaTime * 1000);
            foreach (var march in _marches.Values)
            {
                march.PassTime = System.Math.Min(march.TotalTime, march.PassTime + passed);
            }
        }

        /// <summary>
        /// The march that stands at or heads for the point, or null.
        /// </summary>
        public MarchInfo GetMarchInfoByPoint(TilePoint coord)
        {
            return _marches.Values.FirstOrDefault(march => coord.Equals(new TilePoint(march.To)));
        }

        private void SetMarches(IEnumerable<MarchInfo> marches)
        {
            foreach (var march in marches)
            {
                SetMarch(march);
            }
        }

        private void SetMarch(MarchInfo march)
        {
            _marches[march.MarchId] = march;
        }
    }
}
