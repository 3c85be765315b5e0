/*
 * Parses the Iap table from RowData and indexes its rows by the string ProductId instead of a
 * numeric Id, so lookups take a ProductId string.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsIap : BaseGds
    {
        private readonly Dictionary<string, Iap> _dic = new Dictionary<string, Iap>();

        public GdsIap(){}
		public override void LoadData()
            {
                base.LoadData();
                Iap_ARRAY arr = Iap_ARRAY.Parser.ParseFrom(RowData);
                 foreach (Iap item in arr.Items)
                {
                    // A repeated ProductId keeps the first row; later ones are logged and skipped.
                    if(_dic.ContainsKey(item.ProductId))
                    {
                        Console.WriteLine("Iap 数据中有ProductId重复数据!! ProductId:"+ item.ProductId);
                    }
                    else
                    {
                        _dic.Add(item.ProductId, item);
                    }
                }
            }
            /// <summary>
            /// Returns null when the ProductId is absent. A null argument makes ContainsKey throw
            /// ArgumentNullException.
            /// </summary>
            public Iap GetItemById(string id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            public Dictionary<string, Iap> GetAllItem()
            {
                return _dic;
            }
        }
    }
