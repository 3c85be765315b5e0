/*
 * Parses the DailyActivity rows from the bytes the base class reads and keeps them by Id. The
 * whole table is handed out through GetAllItem.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the DailyActivity table keyed by Id.
    /// </summary>
    public class GdsDailyActivity : BaseGds
    {
        private readonly Dictionary<int, DailyActivity> _dic = new Dictionary<int, DailyActivity>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = DailyActivity_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // First row per Id wins; repeats are logged and dropped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("DailyActivity: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// The dictionary itself, not a copy: changes made by callers change the table.
        /// </summary>
        public Dictionary<int, DailyActivity> GetAllItem()
        {
            return _dic;
        }
    }
}
