/*
 * Parses the HeroList table from RowData and indexes its rows by Id for lookup. GdsManager
 * registers one instance and calls LoadData during InitGds; until then both accessors see an empty
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsHeroList : BaseGds
    {
        private readonly Dictionary<int, HeroList> _dic = new Dictionary<int, HeroList>();

        public GdsHeroList(){}
		public override void LoadData()
            {
                base.LoadData();
                HeroList_ARRAY arr = HeroList_ARRAY.Parser.ParseFrom(RowData);
                 foreach (HeroList item in arr.Items)
                {
                    // A repeated Id keeps the row parsed first. Later ones are only logged, so
                    // loading never stops on duplicates.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("HeroList 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            public HeroList GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Returns the live dictionary, not a copy.
            /// </summary>
            public Dictionary<int, HeroList> GetAllItem()
            {
                return _dic;
            }
        }
    }
