/*
 * Parses the PVEEffect table from RowData into a dictionary keyed by Id, filled when GdsManager
 * runs LoadData during InitGds.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVEEffect : BaseGds
    {
        private readonly Dictionary<int, PVEEffect> _dic = new Dictionary<int, PVEEffect>();

        public GdsPVEEffect(){}
		public override void LoadData()
            {
                base.LoadData();
                PVEEffect_ARRAY arr = PVEEffect_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PVEEffect item in arr.Items)
                {
                    // A second row with the same Id is logged through Debug.LogError and skipped,
                    // so loading carries on with the first row kept.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PVEEffect 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null when the id is absent instead of throwing KeyNotFoundException.
            /// </summary>
            public PVEEffect GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// The caller gets the live dictionary, not a copy.
            /// </summary>
            public Dictionary<int, PVEEffect> GetAllItem()
            {
                return _dic;
            }
        }
    }
