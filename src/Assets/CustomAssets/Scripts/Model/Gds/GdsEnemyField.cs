/*
 * Parses the EnemyField rows from the bytes the base class reads and keeps them by Id. GetItemById
 * finds nothing before LoadData.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the EnemyField table keyed by Id.
    /// </summary>
    public class GdsEnemyField : BaseGds
    {
        private readonly Dictionary<int, EnemyField> _dic = new Dictionary<int, EnemyField>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = EnemyField_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The dictionary is never cleared, so the first row per Id wins and repeats are
                // only logged.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("EnemyField: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an unknown Id; callers must check.
        /// </summary>
        public EnemyField GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
