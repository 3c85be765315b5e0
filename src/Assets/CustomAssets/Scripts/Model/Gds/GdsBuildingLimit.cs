using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the BuildingLimit table: for each building TypeId, its tiers keyed by Count, the
    /// number of buildings of that type a tier allows, in the table's order.
    /// </summary>
    public class GdsBuildingLimit : BaseGds
    {
        private readonly Dictionary<int, Dictionary<int, BuildingLimit>> _dic = new Dictionary<int, Dictionary<int, BuildingLimit>>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = BuildingLimit_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                if (!_dic.ContainsKey(d.TypeId))
                {
                    _dic.Add(d.TypeId, new Dictionary<int, BuildingLimit>());
                }
                // The first row per (TypeId, Count) wins; duplicates are written to the console.
                if (_dic[d.TypeId].ContainsKey(d.Count))
                {
                    Console.WriteLine("BuildingLimit: repeated TypeId " + d.TypeId + " Count " + d.Count);
                    continue;
                }

                _dic[d.TypeId].Add(d.Count, d);
            }
        }

        /// <summary>
        /// Returns null when the type has no tiers.
        /// </summary>
        public Dictionary<int, BuildingLimit> GetLimitDicByTypeId(int typeId)
        {
            if (_dic.ContainsKey(typeId))
            {
                return _dic[typeId];
            }
            return null;
        }
    }
}
