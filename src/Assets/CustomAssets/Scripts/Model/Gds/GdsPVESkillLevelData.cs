/*
 * Parses the PVESkillLevelData table from RowData and stores each row under its Id. GdsManager
 * calls LoadData on one fresh instance per InitGds.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVESkillLevelData : BaseGds
    {
        private readonly Dictionary<int, PVESkillLevelData> _dic = new Dictionary<int, PVESkillLevelData>();

        public GdsPVESkillLevelData(){}
		public override void LoadData()
            {
                base.LoadData();
                PVESkillLevelData_ARRAY arr = PVESkillLevelData_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PVESkillLevelData item in arr.Items)
                {
                    // When an Id appears twice, the earlier row stays and the later one is only
                    // reported through Debug.LogError.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PVESkillLevelData 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Null when the id has no row, including before LoadData.
            /// </summary>
            public PVESkillLevelData GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Returns the internal dictionary itself.
            /// </summary>
            public Dictionary<int, PVESkillLevelData> GetAllItem()
            {
                return _dic;
            }
        }
    }
