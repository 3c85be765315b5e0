/*
 * Caches PVPSkillList rows keyed by TypeId rather than Id. LoadData parses them from RowData, and
 * GetItemById and GetAllItem read them.
 */
using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVPSkillList : BaseGds
    {
        private readonly Dictionary<int, PVPSkillList> _dic = new Dictionary<int, PVPSkillList>();

        public GdsPVPSkillList() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = PVPSkillList_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated TypeId is written to Console.WriteLine rather than the Unity log, and
                // the later row is dropped.
                if(_dic.ContainsKey(d.TypeId))
                {
                    Console.WriteLine("PVPSkillList 数据中有TypeId重复数据!! TypeId:" + d.TypeId);
                    continue;
                }

                _dic.Add(d.TypeId, d);
            }
        }

        /// <summary>
        /// The id argument is matched against TypeId, because that is the key LoadData stores
        /// under.
        /// </summary>
        public PVPSkillList GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        public Dictionary<int,PVPSkillList> GetAllItem()
        {
            return _dic;
        }
    }
}
