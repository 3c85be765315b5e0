/*
 * Caches WeeklyActivity rows by Id. LoadData parses RowData and adds each new Id to _dic, and
 * GetItemById and GetAllItem look the rows up.
 */
using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsWeeklyActivity : BaseGds
    {
        private readonly Dictionary<int, WeeklyActivity> _dic = new Dictionary<int, WeeklyActivity>();

        public GdsWeeklyActivity() : base()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = WeeklyActivity_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Duplicates are logged via Console.WriteLine and dropped, so only the first row
                // per Id is stored.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("WeeklyActivity 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Returns null for an unknown Id or before LoadData has run.
        /// </summary>
        public WeeklyActivity GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        public Dictionary<int, WeeklyActivity> GetAllItem()
        {
            return _dic;
        }
    }
}
