/*
 * Parses the ArmsData rows out of the bytes the base class reads and indexes them by Id, for
 * lookups by Id or over the whole table. Nothing is found until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the ArmsData table keyed by Id.
    /// </summary>
    public class GdsArmsData : BaseGds
    {
        private readonly Dictionary<int, ArmsData> _dic = new Dictionary<int, ArmsData>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = ArmsData_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The first row with an Id is kept; each later row with the same Id is only logged
                // and skipped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("ArmsData: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an Id not in the table, so callers must check.
        /// </summary>
        public ArmsData GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        /// <summary>
        /// Returns the dictionary itself, not a copy, so callers that change it change the table.
        /// </summary>
        public Dictionary<int, ArmsData> GetAllItem()
        {
            return _dic;
        }
    }
}
