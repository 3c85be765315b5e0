using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Gds
{
    /// <summary>
    /// Holds the BuildingBasic table keyed by the building's TypeId.
    /// </summary>
    public class GdsBuildingBasic : BaseGds
    {
        private readonly Dictionary<int, BuildingBasic> _dic = new Dictionary<int, BuildingBasic>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = BuildingBasic_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The first row per TypeId wins; duplicates are written to the console.
                if (_dic.ContainsKey(d.TypeId))
                {
                    Console.WriteLine("BuildingBasic: repeated TypeId " + d.TypeId);
                    continue;
                }

                _dic.Add(d.TypeId, d);
            }
        }

        public BuildingBasic GetItemById(int typeId)
        {
            if (_dic.ContainsKey(typeId))
            {
                return _dic[typeId];
            }
            return null;
        }

        public Dictionary<int, BuildingBasic> GetAllItem()
        {
            return _dic;
        }

        /// <summary>
        /// The buildings that are decorations: those whose Decoration category is set.
        /// </summary>
        public List<BuildingBasic> GetAllDecorates()
        {
            var list = new List<BuildingBasic>();
            foreach (var d in _dic.Values)
            {
                if (d.Decoration != 0)
                {
                    list.Add(d);
                }
            }
            return list;
        }
    }
}
