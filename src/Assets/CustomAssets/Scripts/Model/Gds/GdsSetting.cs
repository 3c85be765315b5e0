using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds Setting rows keyed by Id. LoadData loads them from RowData, and GetItemById and
    /// GetAllItem read them back.
    /// </summary>
    public class GdsSetting : BaseGds
    {
        private readonly Dictionary<int, Setting> _dic = new Dictionary<int, Setting>();

        public GdsSetting() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = Setting_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Repeated Ids are written to Console.WriteLine and skipped, so only the first row
                // is stored.
                if(_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("Setting 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Returns null for an Id that is not present.
        /// </summary>
        public Setting GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        public Dictionary<int,Setting> GetAllItem()
        {
            return _dic;
        }
    }
}
