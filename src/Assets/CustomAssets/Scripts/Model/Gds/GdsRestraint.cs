using System;
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Caches Restraint rows by Id. LoadData parses RowData into _dic, and lookups go through
    /// GetItemById or GetAllItem.
    /// </summary>
    public class GdsRestraint : BaseGds
    {
        private readonly Dictionary<int, Restraint> _dic = new Dictionary<int, Restraint>();

        public GdsRestraint() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = Restraint_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // On a repeated Id, a message goes to Console.WriteLine and the first row is kept.
                if(_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("Restraint 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public Restraint GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        /// <summary>
        /// The live map is returned, so edits made through it affect every later lookup.
        /// </summary>
        public Dictionary<int,Restraint> GetAllItem()
        {
            return _dic;
        }
    }
}
