/*
 * Parses the HeroTalent table from RowData into a dictionary keyed by Id and answers three kinds
 * of query over it: by Id, by hero type and star level, and by hero type, point position and star
 * level. The two filtered queries scan every row on each call.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsHeroTalent : BaseGds
    {
        private readonly Dictionary<int, HeroTalent> _dic = new Dictionary<int, HeroTalent>();

        public GdsHeroTalent(){}
		public override void LoadData()
            {
                base.LoadData();
                HeroTalent_ARRAY arr = HeroTalent_ARRAY.Parser.ParseFrom(RowData);
                 foreach (HeroTalent item in arr.Items)
                {
                    // Duplicate Ids keep the first row and are reported through Debug.LogError.
                    if(_dic.ContainsKey(item.Id))
                    {
                        Debug.LogError("HeroTalent 数据中有Id重复数据!! Id:"+ item.Id);
                    }
                    else
                    {
                        _dic.Add(item.Id, item);
                    }
                }
            }
            public HeroTalent GetItemById(int id)
            {
                if(_dic.ContainsKey(id))
                {
                    return _dic[id];
                }

                return null;
            }

            /// <summary>
            /// Always returns a new list, which is empty when nothing matches. For example, typeid
            /// 3 and star 2 collects every row whose HeroType is 3 and HeroStarLevel is 2, in
            /// dictionary enumeration order.
            /// </summary>
            public List<HeroTalent> GetItemList(int typeid,int star)
            {
                List<HeroTalent> outlist = new List<HeroTalent>();
                foreach (var item in _dic)
                {
                    if(item.Value.HeroType == typeid&&item.Value.HeroStarLevel==star)
                    {
                        outlist.Add(item.Value);
                    }
                }
                return outlist;
            }

            public Dictionary<int, HeroTalent> GetAllItem()
            {
                return _dic;
            }

            /// <summary>
            /// Returns the first matching row in enumeration order, or null if none matches.
            /// </summary>
            public HeroTalent GetItemByPosIdAndStarLevel(int herotype,int pos,int star)
            {
                foreach (var item in _dic)
                {
                    if(item.Value.HeroType==herotype&&item.Value.PointPosition==pos&&item.Value.HeroStarLevel==star)
                    {
                        return item.Value;
                    }
                }
                return null;
            }
        }
    }
