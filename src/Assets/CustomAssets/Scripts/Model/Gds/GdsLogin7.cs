/*
 * Parses the Login7 table from RowData into a dictionary keyed by Id, filled when GdsManager calls
 * LoadData during InitGds.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsLogin7 : BaseGds
    {
        private readonly Dictionary<int, Login7> _dic = new Dictionary<int, Login7>();

        public GdsLogin7(){}
		public override void LoadData()
            {
                base.LoadData();
                Login7_ARRAY arr = Login7_ARRAY.Parser.ParseFrom(RowData);
                 foreach (Login7 item in arr.Items)
                {
                    // Rows whose Id is already present are logged and skipped, so the earliest row
                    // is the one kept.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("Login7 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null when the id is missing rather than throwing.
            /// </summary>
            public Login7 GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Hands back the internal dictionary itself, not a copy.
            /// </summary>
            public Dictionary<int, Login7> GetAllItem()
            {
                return _dic;
            }
        }
    }
