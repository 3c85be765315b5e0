/*
 * Caches PvpSkillBuff rows keyed by Id. LoadData parses RowData and fills _dic, and GetItemById
 * and GetAllItem read from it.
 */
using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPvpSkillBuff : BaseGds
    {
        private readonly Dictionary<int, PvpSkillBuff> _dic = new Dictionary<int, PvpSkillBuff>();

        public GdsPvpSkillBuff() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = PvpSkillBuff_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Duplicates are written to Console.WriteLine and skipped, leaving the first row
                // with that Id.
                if(_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("PvpSkillBuff 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public PvpSkillBuff GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        /// <summary>
        /// Hands out the live map rather than a copy, so changes made through it affect later
        /// lookups.
        /// </summary>
        public Dictionary<int,PvpSkillBuff> GetAllItem()
        {
            return _dic;
        }
    }
}
