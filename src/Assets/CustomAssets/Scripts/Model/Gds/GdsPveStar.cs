/*
 * Caches PveStar rows by Id from RowData and adds a search by chapter and difficulty over the same
 * map. That search visits every entry, so its cost grows with the number of rows.
 */
using System.Collections.Generic;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsPveStar : BaseGds
    {
        private readonly Dictionary<int, PveStar> _dic = new Dictionary<int, PveStar>();

        public GdsPveStar() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = PveStar_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A duplicate Id is logged with Debug.LogError and skipped, so the first row wins.
                if(_dic.ContainsKey(d.Id))
                {
                    Debug.LogError("PveStar 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public PveStar GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        public Dictionary<int,PveStar> GetAllItem()
        {
            return _dic;
        }
        
        /// <summary>
        /// 通过关卡ID 和关卡难度获取PveStar
        /// </summary>
        public PveStar GetItemByChapterIdAndDifficulty(int id ,int dif)
        {
            // Returns the first entry the enumeration reaches whose Chapter and Difficulty both
            // match. Dictionary promises no enumeration order, so when several rows match, this
            // code does not fix which one comes back. No match returns null.
            foreach (var data in _dic)
            {
                if(data.Value.Chapter == id &&data.Value.Difficulty == dif)
                    return data.Value;
            }

            return null;
        }
    }
}
