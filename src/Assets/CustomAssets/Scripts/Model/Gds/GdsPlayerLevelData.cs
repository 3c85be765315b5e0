/*
 * Parses the PlayerLevelData table from RowData into a dictionary keyed by Id. It is filled when
 * GdsManager calls LoadData during InitGds and read afterwards through the two accessors.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

    public class GdsPlayerLevelData : BaseGds
    {
        private readonly Dictionary<int, PlayerLevelData> _dic = new Dictionary<int, PlayerLevelData>();

        public GdsPlayerLevelData(){}
		public override void LoadData()
            {
                base.LoadData();
                PlayerLevelData_ARRAY arr = PlayerLevelData_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PlayerLevelData item in arr.Items)
                {
                    // On a repeated Id the first row stays and the duplicate is written to the
                    // console.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Console.WriteLine("PlayerLevelData 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Null for an id with no row.
            /// </summary>
            public PlayerLevelData GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Not a copy: the same dictionary is returned on each call.
            /// </summary>
            public Dictionary<int, PlayerLevelData> GetAllItem()
            {
                return _dic;
            }
        }
    }
