/*
 * Parses the CommissionReward rows from the bytes the base class reads and indexes them by Id.
 * Lookups return null until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the CommissionReward table keyed by Id.
    /// </summary>
    public class GdsCommissionReward : BaseGds
    {
        private readonly Dictionary<int, CommissionReward> _dic = new Dictionary<int, CommissionReward>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = CommissionReward_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id keeps the row seen first; the rest are logged and skipped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("CommissionReward: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an Id with no row; callers must check.
        /// </summary>
        public CommissionReward GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
