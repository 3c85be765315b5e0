/*
 * Indexes the LuckyCost table by Id after parsing it from RowData. GdsManager calls LoadData once
 * per InitGds on a fresh instance.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsLuckyCost : BaseGds
    {
        private readonly Dictionary<int, LuckyCost> _dic = new Dictionary<int, LuckyCost>();

        public GdsLuckyCost(){}
		public override void LoadData()
            {
                base.LoadData();
                LuckyCost_ARRAY arr = LuckyCost_ARRAY.Parser.ParseFrom(RowData);
                 foreach (LuckyCost item in arr.Items)
                {
                    // A duplicate Id leaves the first row in place and is only written to the
                    // console.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("LuckyCost 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Null means the id has no row, or LoadData has not run yet.
            /// </summary>
            public LuckyCost GetItemById(int id)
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
            public Dictionary<int, LuckyCost> GetAllItem()
            {
                return _dic;
            }
        }
    }
