/*
 * Parses the Outbuildings table from RowData into a dictionary keyed by Id. GdsManager loads it
 * during InitGds, and it is read through GetItemById and GetAllItem.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsOutbuildings : BaseGds
    {
        private readonly Dictionary<int, Outbuildings> _dic = new Dictionary<int, Outbuildings>();

        public GdsOutbuildings(){}
		public override void LoadData()
            {
                base.LoadData();
                Outbuildings_ARRAY arr = Outbuildings_ARRAY.Parser.ParseFrom(RowData);
                 foreach (Outbuildings item in arr.Items)
                {
                    // If an Id repeats, the first row is kept and the repeat is logged. A second
                    // LoadData on the same instance would log every Id.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("Outbuildings 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Null when the id is absent.
            /// </summary>
            public Outbuildings GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            public Dictionary<int, Outbuildings> GetAllItem()
            {
                return _dic;
            }
        }
    }
