/*
 * Keeps Story rows in a map keyed by Id. LoadData fills the map from RowData, and the two getters
 * read it.
 */
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsStory : BaseGds
    {
        private readonly Dictionary<int, Story> _dic = new Dictionary<int, Story>();

        public GdsStory() : base()
        {
        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = Story_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // A repeated Id is printed with System.Console.WriteLine and skipped, so the first
                // row is kept.
                if (_dic.ContainsKey(d.Id))
                {
                    System.Console.WriteLine("Story 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public Story GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            return null;
        }

        /// <summary>
        /// Returns the internal map, not a copy.
        /// </summary>
        public Dictionary<int, Story> GetAllItem()
        {
            return _dic;
        }
    }
}
