/*
 * Caches WeaponBasic rows by Id. LoadData fills _dic from RowData, and lookups go through
 * GetItemById or GetAllItem.
 */
#region

using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

#endregion

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsWeaponBasic : BaseGds
    {
        private readonly Dictionary<int, WeaponBasic> _dic = new Dictionary<int, WeaponBasic>();

        public GdsWeaponBasic() : base()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            // Parsing finishes before any row is added, so a failed parse leaves _dic as it was
            // before the call.
            var datas = WeaponBasic_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Repeated Ids go to Console.WriteLine and are skipped, so the earliest row is
                // kept.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("WeaponBasic 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public WeaponBasic GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        public Dictionary<int, WeaponBasic> GetAllItem()
        {
            return _dic;
        }
    }
}
