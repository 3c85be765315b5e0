/*
 * Caches Terrain rows by Id. LoadData parses RowData and fills _dic, and GetItemById and
 * GetAllItem read from it.
 */
#region

using System;
using System.Collections.Generic;
using UFramework;

#endregion

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsTerrain : BaseGds
    {
        private readonly Dictionary<int, Terrain> _dic = new Dictionary<int, Terrain>();

        public GdsTerrain() : base()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = Terrain_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A duplicate Id is reported on Console.WriteLine and skipped, so the first
                // occurrence stays.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("Terrain 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Returns null for any Id not in the map.
        /// </summary>
        public Terrain GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        public Dictionary<int, Terrain> GetAllItem()
        {
            return _dic;
        }
    }
}
