/*
 * Parses the AttackType rows from the bytes the base class reads and indexes them by Id.
 * GetItemById finds nothing until LoadData has run.
 */
using System;
using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the AttackType table keyed by Id.
    /// </summary>
    public class GdsAttackType : BaseGds
    {
        private readonly Dictionary<int, AttackType> _dic = new Dictionary<int, AttackType>();

        public override void LoadData()
        {
            base.LoadData();

            // RowData is filled by base.LoadData, so parsing has to come after it.
            var datas = AttackType_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The first row with an Id wins; repeats are logged and dropped.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("AttackType: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        /// <summary>
        /// Null for an unknown Id.
        /// </summary>
        public AttackType GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }
    }
}
