/*
 * Parses the HeroLevelData rows from the bytes the base class reads and indexes them by Id.
 * GetItemById finds nothing until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the HeroLevelData table keyed by Id.
    /// </summary>
    public class GdsHeroLevelData : BaseGds
    {
        private readonly Dictionary<int, HeroLevelData> _dic = new Dictionary<int, HeroLevelData>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = HeroLevelData_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // First row per Id wins; repeats only reach the console.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("HeroLevelData: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an Id with no row; callers must check.
        /// </summary>
        public HeroLevelData GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
