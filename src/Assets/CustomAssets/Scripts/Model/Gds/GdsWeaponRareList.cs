/*
 * Caches WeaponRareList rows keyed by Id. LoadData parses RowData into _dic, and GetItemById and
 * GetAllItem read it.
 */
using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsWeaponRareList : BaseGds
    {
        private readonly Dictionary<int, WeaponRareList> _dic = new Dictionary<int, WeaponRareList>();

        public GdsWeaponRareList() : base()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = WeaponRareList_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A duplicate Id is logged through Console.WriteLine and not added, so the first
                // row wins.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("WeaponRareList 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Gives null when the Id is absent, including any call made before LoadData.
        /// </summary>
        public WeaponRareList GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        public Dictionary<int, WeaponRareList> GetAllItem()
        {
            return _dic;
        }
    }
}
