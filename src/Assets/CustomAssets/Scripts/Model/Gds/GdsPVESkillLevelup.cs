/*
 * Loads the PVESkillLevelup table from RowData into a dictionary keyed by Id for direct lookup,
 * filled during GdsManager.InitGds.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVESkillLevelup : BaseGds
    {
        private readonly Dictionary<int, PVESkillLevelup> _dic = new Dictionary<int, PVESkillLevelup>();

        public GdsPVESkillLevelup(){}
		public override void LoadData()
            {
                base.LoadData();
                PVESkillLevelup_ARRAY arr = PVESkillLevelup_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PVESkillLevelup item in arr.Items)
                {
                    // Repeated Ids are logged and skipped, so loading continues and the first row
                    // for each Id wins.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PVESkillLevelup 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null for an unknown id.
            /// </summary>
            public PVESkillLevelup GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Callers share this dictionary; removing an entry here also hides it from
            /// GetItemById.
            /// </summary>
            public Dictionary<int, PVESkillLevelup> GetAllItem()
            {
                return _dic;
            }
        }
    }
