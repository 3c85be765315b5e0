/*
 * Parses the Monster table from RowData and keeps its rows in a dictionary keyed by Id for lookup.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsMonster : BaseGds
    {
        private readonly Dictionary<int, Monster> _dic = new Dictionary<int, Monster>();

        public GdsMonster(){}
		public override void LoadData()
            {
                base.LoadData();
                Monster_ARRAY arr = Monster_ARRAY.Parser.ParseFrom(RowData);
                 foreach (Monster item in arr.Items)
                {
                    // Duplicate Ids are reported with Debug.LogError and the later row is
                    // discarded, so the first one parsed stays.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("Monster 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null for an unknown id, so the result must be checked before its members are
            /// read.
            /// </summary>
            public Monster GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Exposes the same dictionary used by GetItemById.
            /// </summary>
            public Dictionary<int, Monster> GetAllItem()
            {
                return _dic;
            }
        }
    }
