/*
 * Parses the PVEBuff table from RowData into a dictionary keyed by Id. Lookups return nothing
 * until LoadData has been called on the instance.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVEBuff : BaseGds
    {
        private readonly Dictionary<int, PVEBuff> _dic = new Dictionary<int, PVEBuff>();

        public GdsPVEBuff(){}
		public override void LoadData()
            {
                base.LoadData();
                PVEBuff_ARRAY arr = PVEBuff_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PVEBuff item in arr.Items)
                {
                    // Duplicate Ids are sent to Debug.LogError and dropped, so the first row for
                    // each Id is the one kept.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PVEBuff 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Null for an id with no row.
            /// </summary>
            public PVEBuff GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Returns the internal dictionary, not a copy.
            /// </summary>
            public Dictionary<int, PVEBuff> GetAllItem()
            {
                return _dic;
            }
        }
    }
