/*
 * Holds WeaponAdditiveAtbList rows keyed by Id. LoadData builds the map from the parsed RowData,
 * and GetItemById and GetAllItem serve the rows.
 */
using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsWeaponAdditiveAtbList : BaseGds
    {
        private readonly Dictionary<int, WeaponAdditiveAtbList> _dic = new Dictionary<int, WeaponAdditiveAtbList>();

        public GdsWeaponAdditiveAtbList() : base()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = WeaponAdditiveAtbList_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // When an Id repeats, a message is written to Console.WriteLine and the later row
                // is dropped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("WeaponAdditiveAtbList 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public WeaponAdditiveAtbList GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        /// <summary>
        /// Returns the live dictionary, so anything a caller changes in it is seen by all later
        /// lookups.
        /// </summary>
        public Dictionary<int, WeaponAdditiveAtbList> GetAllItem()
        {
            return _dic;
        }
    }
}
