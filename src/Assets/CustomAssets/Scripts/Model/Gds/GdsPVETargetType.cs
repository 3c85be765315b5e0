/*
 * Keeps PVETargetType rows in a map keyed by Id. LoadData fills the map from RowData, and
 * GetItemById and GetAllItem serve from it.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVETargetType : BaseGds
    {
        private readonly Dictionary<int, PVETargetType> _dic = new Dictionary<int, PVETargetType>();

        public GdsPVETargetType() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = PVETargetType_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id is reported through Debug.LogError and skipped, so the first row
                // stays in the map.
                if(_dic.ContainsKey(d.Id))
                {
                    Debug.LogError("PVETargetType 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Returns null for any Id that is not loaded, which includes every lookup made before
        /// LoadData runs.
        /// </summary>
        public PVETargetType GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        public Dictionary<int,PVETargetType> GetAllItem()
        {
            return _dic;
        }
    }
}
