using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Gds
{
    /// <summary>
    /// Holds the BuildingLevel table indexed by the building's TypeId and then by Level.
    /// </summary>
    public class GdsBuildingLevel : BaseGds
    {
        private readonly Dictionary<int, Dictionary<int, BuildingLevel>> _dic = new Dictionary<int, Dictionary<int, BuildingLevel>>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = BuildingLevel_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                if (!_dic.ContainsKey(d.TypeId))
                {
                    _dic.Add(d.TypeId, new Dictionary<int, BuildingLevel>());
                }
                // The first row per (TypeId, Level) wins; duplicates are written to the console.
                if (_dic[d.TypeId].ContainsKey(d.Level))
                {
                    Console.WriteLine("BuildingLevel: repeated TypeId " + d.TypeId + " Level " + d.Level);
                    continue;
                }

                _dic[d.TypeId].Add(d.Level, d);
            }
        }

        /// <summary>
        /// Returns null when either the type or the level is missing.
        /// </summary>
        public BuildingLevel GetItemById(int typeId, int level)
        {
            if (_dic.ContainsKey(typeId) && _dic[typeId].ContainsKey(level))
            {
                return _dic[typeId][level];
            }
            return null;
        }
    }
}
