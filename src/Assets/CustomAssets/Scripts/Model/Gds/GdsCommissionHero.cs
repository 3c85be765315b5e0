/*
 * Parses the CommissionHero rows from the bytes the base class reads and keeps them by Id.
 * GetItemById finds nothing before LoadData.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the CommissionHero table keyed by Id.
    /// </summary>
    public class GdsCommissionHero : BaseGds
    {
        private readonly Dictionary<int, CommissionHero> _dic = new Dictionary<int, CommissionHero>();

        public override void LoadData()
        {
            // Must run first: it fills RowData, which the parse below reads.
            base.LoadData();

            var datas = CommissionHero_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // First row per Id wins; repeats are logged and dropped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("CommissionHero: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for a missing Id.
        /// </summary>
        public CommissionHero GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
