/*
 * Parses the HeroAI rows from the bytes the base class reads and keeps them by Id. Lookups return
 * null before LoadData.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the HeroAI table keyed by Id.
    /// </summary>
    public class GdsHeroAI : BaseGds
    {
        private readonly Dictionary<int, HeroAI> _dic = new Dictionary<int, HeroAI>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = HeroAI_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id keeps its first row; later rows are logged and skipped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("HeroAI: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an unknown Id.
        /// </summary>
        public HeroAI GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
