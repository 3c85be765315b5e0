/*
 * Parses the EnemySet rows from the bytes the base class reads and indexes them by Id. Lookups
 * return null until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the EnemySet table keyed by Id.
    /// </summary>
    public class GdsEnemySet : BaseGds
    {
        private readonly Dictionary<int, EnemySet> _dic = new Dictionary<int, EnemySet>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = EnemySet_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // First row with an Id is kept; later ones are logged and dropped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("EnemySet: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null when no row has the Id.
        /// </summary>
        public EnemySet GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
