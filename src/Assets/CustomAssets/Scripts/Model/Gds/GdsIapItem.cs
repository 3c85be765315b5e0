/*
 * Loads the IapItem table from RowData into a dictionary keyed by Id. GdsManager fills it by
 * calling LoadData during InitGds, and callers then read it through the two accessors.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsIapItem : BaseGds
    {
        private readonly Dictionary<int, IapItem> _dic = new Dictionary<int, IapItem>();

        public GdsIapItem(){}
		public override void LoadData()
            {
                base.LoadData();
                IapItem_ARRAY arr = IapItem_ARRAY.Parser.ParseFrom(RowData);
                 foreach (IapItem item in arr.Items)
                {
                    // Duplicate Ids are logged and dropped, leaving the first row in place.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("IapItem 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            public IapItem GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Returns the live dictionary, so changes made by a caller are seen by GetItemById.
            /// </summary>
            public Dictionary<int, IapItem> GetAllItem()
            {
                return _dic;
            }
        }
    }
