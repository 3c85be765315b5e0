/*
 * Parses the PveScene table from RowData into a dictionary keyed by Id for direct lookup.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPveScene : BaseGds
    {
        private readonly Dictionary<int, PveScene> _dic = new Dictionary<int, PveScene>();

        public GdsPveScene(){}
		public override void LoadData()
            {
                base.LoadData();
                PveScene_ARRAY arr = PveScene_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PveScene item in arr.Items)
                {
                    // When two rows share an Id, the first stays and the second is logged with
                    // Debug.LogError.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PveScene 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null for an absent id rather than throwing.
            /// </summary>
            public PveScene GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Returns the dictionary GetItemById reads from, so caller edits are visible to later
            /// lookups.
            /// </summary>
            public Dictionary<int, PveScene> GetAllItem()
            {
                return _dic;
            }
        }
    }
