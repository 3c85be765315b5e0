/*
 * Parses the Exchange rows from the bytes the base class reads and indexes them by Id. GetItemById
 * returns null until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the Exchange table keyed by Id.
    /// </summary>
    public class GdsExchange : BaseGds
    {
        private readonly Dictionary<int, Exchange> _dic = new Dictionary<int, Exchange>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = Exchange_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Later rows with an Id already stored are logged and skipped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("Exchange: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an Id with no row.
        /// </summary>
        public Exchange GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
