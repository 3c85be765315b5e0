/*
 * Parses the BuildingEffect rows from the bytes the base class reads and indexes them by Id.
 * Lookups return null until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the BuildingEffect table keyed by Id.
    /// </summary>
    public class GdsBuildingEffect : BaseGds
    {
        private readonly Dictionary<int, BuildingEffect> _dic = new Dictionary<int, BuildingEffect>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = BuildingEffect_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The dictionary is never cleared, so the first row with an Id wins, and a second
                // LoadData would log every row as repeated.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("BuildingEffect: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an Id with no row.
        /// </summary>
        public BuildingEffect GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
