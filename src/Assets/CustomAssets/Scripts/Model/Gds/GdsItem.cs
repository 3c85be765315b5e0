/*
 * Parses the Item table from RowData and stores each row under its Id, so other code can fetch
 * item rows without rescanning the parsed array.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsItem : BaseGds
    {
        private readonly Dictionary<int, Item> _dic = new Dictionary<int, Item>();

        public GdsItem(){}
		public override void LoadData()
            {
                base.LoadData();
                Item_ARRAY arr = Item_ARRAY.Parser.ParseFrom(RowData);
                 foreach (Item item in arr.Items)
                {
                    // On a repeated Id the first row wins and the duplicate is only logged.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("Item 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Gives null for an unknown id, and for every id before LoadData has run.
            /// </summary>
            public Item GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            public Dictionary<int, Item> GetAllItem()
            {
                return _dic;
            }
        }
    }
