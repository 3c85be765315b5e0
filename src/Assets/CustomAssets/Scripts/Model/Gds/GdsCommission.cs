/*
 * Parses the Commission rows from the bytes the base class reads and keeps them by Id. Lookups
 * find nothing before LoadData.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the Commission table keyed by Id.
    /// </summary>
    public class GdsCommission : BaseGds
    {
        private readonly Dictionary<int, Commission> _dic = new Dictionary<int, Commission>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = Commission_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id keeps its first row; later rows only reach the console.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("Commission: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Callers get null for an Id with no row and must check.
        /// </summary>
        public Commission GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
