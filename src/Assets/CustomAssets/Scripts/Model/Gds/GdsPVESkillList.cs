/*
 * Parses the PVESkillList table from RowData and keeps its rows in a dictionary keyed by Id.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVESkillList : BaseGds
    {
        private readonly Dictionary<int, PVESkillList> _dic = new Dictionary<int, PVESkillList>();

        public GdsPVESkillList(){}
		public override void LoadData()
            {
                base.LoadData();
                PVESkillList_ARRAY arr = PVESkillList_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PVESkillList item in arr.Items)
                {
                    // A duplicate Id is logged with Debug.LogError and not added, leaving the
                    // first row. Calling LoadData a second time would report every Id.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PVESkillList 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null rather than throwing for an absent id.
            /// </summary>
            public PVESkillList GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Returns the live dictionary.
            /// </summary>
            public Dictionary<int, PVESkillList> GetAllItem()
            {
                return _dic;
            }
        }
    }
