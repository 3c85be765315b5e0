using System;
using System.Collections.Generic;
using Google.Protobuf.Collections;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the FormationList table keyed by Id: each formation's unit count and the x,z pairs
    /// of its unit slots.
    /// </summary>
    public class GdsFormationList : BaseGds
    {
        private readonly Dictionary<int, FormationList> _dic = new Dictionary<int, FormationList>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = FormationList_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                // The first row per Id wins; duplicates are written to the console.
                if (_dic.ContainsKey(d.Id))
                {
                    Console.WriteLine("FormationList: repeated Id " + d.Id);
                    continue;
                }

                _dic.Add(d.Id, d);
            }
        }

        public FormationList GetItemById(int id)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }
            return null;
        }

        /// <summary>
        /// Units fill the slots in order, so a formation of size units stands on the first size
        /// pairs. Returns null when the formation is missing.
        /// </summary>
        public RepeatedField<float> GetPositions(int id, int size)
        {
            var formation = GetItemById(id);
            return formation == null ? null : formation.Position;
        }
    }
}
