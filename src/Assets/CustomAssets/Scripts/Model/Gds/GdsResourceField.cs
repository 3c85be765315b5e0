/*
 * Caches ResourceField rows keyed by Id. LoadData parses RowData and fills _dic, and the two
 * getters read that map.
 */
using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsResourceField : BaseGds
    {
        private readonly Dictionary<int, ResourceField> _dic = new Dictionary<int, ResourceField>();

        public GdsResourceField() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            // The whole buffer is parsed before any row is added, so if parsing throws, this call
            // adds nothing to _dic.
            var datas = ResourceField_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Duplicate Ids are reported on Console.WriteLine and not added, so the first
                // occurrence wins.
                if(_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("ResourceField 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public ResourceField GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        public Dictionary<int,ResourceField> GetAllItem()
        {
            return _dic;
        }
    }
}
