/*
 * Caches PveStarReward rows by Id, loaded from RowData in LoadData. It also offers a second query
 * that gathers every row sharing one RewardId.
 */
#region

using System.Collections.Generic;
using UFramework;
using UnityEngine;

#endregion

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPveStarReward : BaseGds
    {
        private readonly Dictionary<int, PveStarReward> _dic = new Dictionary<int, PveStarReward>();

        public GdsPveStarReward()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = PveStarReward_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Repeated Ids are logged with Debug.LogError, and only the first row with each Id
                // is kept.
                if (_dic.ContainsKey(d.Id))
                {
                    Debug.LogError("PveStarReward 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public PveStarReward GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        public Dictionary<int, PveStarReward> GetAllItem()
        {
            return _dic;
        }

        public List<PveStarReward> GetStarRewardByRewardId(int id)
        {
            // A new list is built on each call, so callers may change it freely. It is empty when
            // no row has this RewardId. Building it takes a full scan of _dic, so the cost grows
            // with the number of rows.
            var ret = new List<PveStarReward>();
            foreach (var d in _dic)
            {
                if (d.Value.RewardId == id)
                {
                    ret.Add(d.Value);
                }
            }

            return ret;
        }
    }
}
