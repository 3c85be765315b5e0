/*
 * Loads the OutbuildingsFunction table from RowData and indexes it by Id, so a row can be fetched
 * in one dictionary lookup instead of scanning the parsed array.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsOutbuildingsFunction : BaseGds
    {
        private readonly Dictionary<int, OutbuildingsFunction> _dic = new Dictionary<int, OutbuildingsFunction>();

        public GdsOutbuildingsFunction(){}
		public override void LoadData()
            {
                base.LoadData();
                OutbuildingsFunction_ARRAY arr = OutbuildingsFunction_ARRAY.Parser.ParseFrom(RowData);
                 foreach (OutbuildingsFunction item in arr.Items)
                {
                    // Repeated Ids are logged and skipped, keeping the row parsed first.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("OutbuildingsFunction 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null for an id with no row.
            /// </summary>
            public OutbuildingsFunction GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// The returned dictionary is the live one, so edits by callers change later lookups.
            /// </summary>
            public Dictionary<int, OutbuildingsFunction> GetAllItem()
            {
                return _dic;
            }
        }
    }
