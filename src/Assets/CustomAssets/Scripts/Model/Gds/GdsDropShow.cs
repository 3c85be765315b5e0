/*
 * Parses the DropShow rows from the bytes the base class reads and indexes them by Id. Lookups
 * return null until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the DropShow table keyed by Id.
    /// </summary>
    public class GdsDropShow : BaseGds
    {
        private readonly Dictionary<int, DropShow> _dic = new Dictionary<int, DropShow>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = DropShow_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id keeps its first row; later rows are logged and skipped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("DropShow: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an Id with no row.
        /// </summary>
        public DropShow GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
