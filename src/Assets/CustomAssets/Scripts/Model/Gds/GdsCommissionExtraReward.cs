/*
 * Parses the CommissionExtraReward rows from the bytes the base class reads and keeps them by Id
 * for lookup. Nothing is found until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the CommissionExtraReward table keyed by Id.
    /// </summary>
    public class GdsCommissionExtraReward : BaseGds
    {
        private readonly Dictionary<int, CommissionExtraReward> _dic = new Dictionary<int, CommissionExtraReward>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = CommissionExtraReward_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Later rows with an Id already seen are written to the console and skipped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("CommissionExtraReward: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null when the Id has no row, so callers must check.
        /// </summary>
        public CommissionExtraReward GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
