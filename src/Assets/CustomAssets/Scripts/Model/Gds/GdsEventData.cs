/*
 * Parses the EventData rows from the bytes the base class reads and keeps them by Id. Nothing is
 * found before LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the EventData table keyed by Id.
    /// </summary>
    public class GdsEventData : BaseGds
    {
        private readonly Dictionary<int, EventData> _dic = new Dictionary<int, EventData>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = EventData_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // Repeated Ids keep their first row; the rest only reach the console.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("EventData: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Callers get null for a missing Id.
        /// </summary>
        public EventData GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
