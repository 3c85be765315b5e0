/*
 * Parses the FirstRecharge rows from the bytes the base class reads and keeps them by Id. Lookups
 * find nothing until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the FirstRecharge table keyed by Id.
    /// </summary>
    public class GdsFirstRecharge : BaseGds
    {
        private readonly Dictionary<int, FirstRecharge> _dic = new Dictionary<int, FirstRecharge>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = FirstRecharge_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The first row per Id wins; each repeat is logged and left out.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("FirstRecharge: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null when the Id has no row, so callers must check.
        /// </summary>
        public FirstRecharge GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
