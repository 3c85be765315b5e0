/*
 * Parses the ConditionType rows from the bytes the base class reads and keeps them by Id.
 * GetItemById returns null until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the ConditionType table keyed by Id.
    /// </summary>
    public class GdsConditionType : BaseGds
    {
        private readonly Dictionary<int, ConditionType> _dic = new Dictionary<int, ConditionType>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = ConditionType_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The first row for an Id stays; each repeat is logged and skipped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("ConditionType: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null when no row has the Id; callers must check.
        /// </summary>
        public ConditionType GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
