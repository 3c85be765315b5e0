/*
 * Parses the CommissionTime rows from the bytes the base class reads and indexes them by Id.
 * Lookups find nothing until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the CommissionTime table keyed by Id.
    /// </summary>
    public class GdsCommissionTime : BaseGds
    {
        private readonly Dictionary<int, CommissionTime> _dic = new Dictionary<int, CommissionTime>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = CommissionTime_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Later rows with an Id already stored are logged and left out.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("CommissionTime: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Callers get null for an Id with no row.
        /// </summary>
        public CommissionTime GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
