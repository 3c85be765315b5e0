/*
 * Loads TaskList rows from RowData into a map keyed by Id. In the same pass it sorts each new row
 * into one of three lists by its TaskType value cast to the TaskType enum. Callers can then fetch
 * one row by Id or take a whole category list without filtering it themselves.
 */
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    public class GdsTaskList :BaseGds
    {
        private readonly Dictionary<int, TaskList> _dic = new Dictionary<int, TaskList>();
        /// <summary>
        /// The three lists keep rows in the order they appear in the data, and each row goes into
        /// at most one of them.
        /// </summary>
        private readonly List<TaskList> _recommandlist = new List<TaskList>();
        private readonly List<TaskList> _mainlist = new List<TaskList>();
        private readonly List<TaskList> _dailylist = new List<TaskList>();

        public GdsTaskList() : base()
        {

        }

        public override void LoadData()
        {
            base.LoadData();

            var datas = TaskList_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Because continue comes before the switch, a duplicate Id is neither stored in
                // _dic nor added to any category list.
                if(_dic.ContainsKey(d.Id))
                {
                    UnityEngine.Debug.LogError("TaskList 数据中有Id重复数据!! Id:" + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);

                // A TaskType value that matches none of the three cases leaves the row in _dic
                // only.
                switch ((TaskType)d.TaskType)
                {
                    case TaskType.Recommand:
                        _recommandlist.Add(d);
                        break;
                    case TaskType.Main:
                        _mainlist.Add(d);
                        break;
                    case TaskType.Daily:
                        _dailylist.Add(d);
                        break;
                }
            }
        }

        public TaskList GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        public Dictionary<int,TaskList> GetAllItem()
        {
            return _dic;
        }

        /// <summary>
        /// Each list getter returns the stored list rather than a copy, and the list is empty until
        /// LoadData runs.
        /// </summary>
        public List<TaskList> GetRecommandList()
        {
            return _recommandlist;
        }

        public List<TaskList> GetMainList()
        {
            return _mainlist;
        }

        public List<TaskList> GetDailyList()
        {
            return _dailylist;
        }
    }
}
