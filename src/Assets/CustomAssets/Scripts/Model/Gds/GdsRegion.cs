/*
 * Caches Region rows by Id. The map is filled by LoadData from the Region_ARRAY parsed out of
 * RowData, and read through GetItemById and GetAllItem.
 */
using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsRegion : BaseGds
    {
        private readonly Dictionary<int, Region> _dic = new Dictionary<int, Region>();

        public GdsRegion() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = Region_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id is logged to Console.WriteLine and skipped, so the earliest row
                // stays.
                if(_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("Region 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public Region GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        /// <summary>
        /// Returns the stored dictionary itself, not a copy.
        /// </summary>
        public Dictionary<int,Region> GetAllItem()
        {
            return _dic;
        }
    }
}
