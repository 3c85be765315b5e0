/*
 * Caches TargetType rows keyed by TargetTypeId rather than Id. LoadData builds the map from
 * RowData, and GetItemById and GetAllItem query it.
 */
#region

using System;
using System.Collections.Generic;
using UFramework;

#endregion

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsTargetType : BaseGds
    {
        private readonly Dictionary<int, TargetType> _dic = new Dictionary<int, TargetType>();

        public GdsTargetType() : base()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = TargetType_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated TargetTypeId is logged to Console.WriteLine and dropped, so the first
                // row wins.
                if (_dic.ContainsKey(d.TargetTypeId))
                {
                    Console.WriteLine("TargetType 数据中有TargetTypeId重复数据!! TargetTypeId:" + d.TargetTypeId);
                    continue;
                }

                _dic.Add(d.TargetTypeId, d);
            }
        }

        /// <summary>
        /// The id argument is compared with TargetTypeId, because that is the key LoadData stores
        /// under.
        /// </summary>
        public TargetType GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        public Dictionary<int, TargetType> GetAllItem()
        {
            return _dic;
        }
    }
}
