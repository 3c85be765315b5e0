/*
 * Parses the PveChapter table from RowData and indexes its rows by Id; GdsManager loads it once
 * per InitGds.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPveChapter : BaseGds
    {
        private readonly Dictionary<int, PveChapter> _dic = new Dictionary<int, PveChapter>();

        public GdsPveChapter(){}
		public override void LoadData()
            {
                base.LoadData();
                PveChapter_ARRAY arr = PveChapter_ARRAY.Parser.ParseFrom(RowData);
                 foreach (PveChapter item in arr.Items)
                {
                    // Duplicate Ids are reported through Debug.LogError and skipped, keeping the
                    // first row parsed.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("PveChapter 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            /// <summary>
            /// Returns null when the id is missing, and for every id before LoadData runs.
            /// </summary>
            public PveChapter GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Exposes the live dictionary rather than a copy.
            /// </summary>
            public Dictionary<int, PveChapter> GetAllItem()
            {
                return _dic;
            }
        }
    }
