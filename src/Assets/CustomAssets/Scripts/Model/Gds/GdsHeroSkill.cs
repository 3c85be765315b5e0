/*
 * Parses the HeroSkill table from RowData into a dictionary keyed by Id, filled once when
 * GdsManager calls LoadData during InitGds.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsHeroSkill : BaseGds
    {
        private readonly Dictionary<int, HeroSkill> _dic = new Dictionary<int, HeroSkill>();

        public GdsHeroSkill(){}
		public override void LoadData()
            {
                base.LoadData();
                HeroSkill_ARRAY arr = HeroSkill_ARRAY.Parser.ParseFrom(RowData);
                 foreach (HeroSkill item in arr.Items)
                {
                    // When an Id repeats, the first row stays and the later one is logged and
                    // dropped. Calling LoadData twice on one instance would log every Id this way.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("HeroSkill 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Null for an absent id.
            /// </summary>
            public HeroSkill GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            public Dictionary<int, HeroSkill> GetAllItem()
            {
                return _dic;
            }
        }
    }
