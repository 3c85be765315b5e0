/*
 * Indexes PVPSkill rows on two levels, first by TypeId and then by Level, so one skill type holds
 * one row per level. LoadData builds the nested maps from RowData, and GetItemById looks up a
 * single type and level pair.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPVPSkill : BaseGds
    {
        private readonly Dictionary<int, Dictionary<int, PVPSkill>> _dic = new Dictionary<int, Dictionary<int, PVPSkill>>();

        public GdsPVPSkill() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = PVPSkill_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // For example, rows with TypeId/Level of (3,1), (3,2), (3,1) leave _dic[3] with
                // keys 1 and 2. The second (3,1) is skipped with no log.
                if(_dic.ContainsKey(d.TypeId))
                {
                    if (_dic[d.TypeId].ContainsKey(d.Level))
                    {
                        continue;
                    }
                    _dic[d.TypeId].Add(d.Level, d);
                }
                else
                {
                    var temp = new Dictionary<int, PVPSkill>();
                    temp.Add(d.Level, d);
                    _dic.Add(d.TypeId, temp);
                }
            }
        }

        public PVPSkill GetItemById(int typeId, int level)
        {
            // Both keys must exist, so a missing type or a missing level under a known type
            // returns null.
            if (_dic.ContainsKey(typeId) && _dic[typeId].ContainsKey(level))
            {
                return _dic[typeId][level];
            }
            return null;
        }

        public Dictionary<int, Dictionary<int, PVPSkill>> GetAllItem()
        {
            return _dic;
        }
    }
}
