/*
 * Indexes WeaponParts rows by Id and then by Rare, so one part Id can carry one row per rarity.
 * LoadData builds the nested maps from RowData, and GetItemById needs both keys to find a row.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsWeaponParts : BaseGds
    {
        private readonly Dictionary<int, Dictionary<int, WeaponParts>> _dic = new Dictionary<int, Dictionary<int, WeaponParts>>();

        public GdsWeaponParts() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = WeaponParts_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // For example, rows with Id/Rare of (10,2), (10,3), (10,2) leave _dic[10] holding
                // rarities 2 and 3. The repeated (10,2) is dropped without any log.
                if(_dic.ContainsKey(d.Id))
                {
                    if (_dic[d.Id].ContainsKey(d.Rare))
                    {
                        continue;
                    }
                    _dic[d.Id].Add(d.Rare, d);
                }
                else
                {
                    var temp = new Dictionary<int, WeaponParts>();
                    temp.Add(d.Rare, d);
                    _dic.Add(d.Id, temp);
                }
            }
        }

        public WeaponParts GetItemById(int id, int rare)
        {
            // Returns null if either the Id or the rarity under that Id is missing.
            if (_dic.ContainsKey(id) && _dic[id].ContainsKey(rare))
            {
                return _dic[id][rare];
            }
            return null;
        }

        public Dictionary<int, Dictionary<int, WeaponParts>> GetAllItem()
        {
            return _dic;
        }
    }
}
