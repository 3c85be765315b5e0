/*
 * Parses the PVESkillData table from RowData into a dictionary keyed by Id. It also finds rows by
 * skill id and level, which costs a scan of every row per call.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVESkillData : BaseGds
    {
        private readonly Dictionary<int, PVESkillData> _dic = new Dictionary<int, PVESkillData>();

        public GdsPVESkillData(){}
		public override void LoadData()
            {
                base.LoadData();
                PVESkillData_ARRAY arr = PVESkillData_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PVESkillData item in arr.Items)
                {
                    // Duplicate Ids keep the first row and are logged with Debug.LogError.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PVESkillData 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            public PVESkillData GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            public Dictionary<int, PVESkillData> GetAllItem()
            {
                return _dic;
            }

            /// <summary>
            /// Returns the first row in enumeration order whose SkillId and SkillLevel both match
            /// (for example, id 1001 with level 3), or null if none does. If two rows share the
            /// pair, only one is ever returned.
            /// </summary>
            public PVESkillData GetItemBySkillIdAndSkillLevel(int id,int level)
            {
                foreach (var item in _dic)
                {
                    if(item.Value.SkillId==id&&item.Value.SkillLevel==level)
                    {
                        return item.Value;
                    }
                }

                return null;
            }
        }
    }
