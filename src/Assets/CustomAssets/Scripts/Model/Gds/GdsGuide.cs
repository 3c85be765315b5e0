using System.Collections.Generic;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// Holds the Guide table as groups of steps keyed by GroupId, each group in the table's order.
    /// </summary>
    public class GdsGuide : BaseGds
    {
        private readonly Dictionary<int, List<Guide>> _groups = new Dictionary<int, List<Guide>>();

        public override void LoadData()
        {
            base.LoadData();

            var datas = Guide_ARRAY.Parser.ParseFrom(RowData);
            foreach (var d in datas.Items)
            {
                if (!_groups.ContainsKey(d.GroupId))
                {
                    _groups.Add(d.GroupId, new List<Guide>());
                }
                _groups[d.GroupId].Add(d);
            }
        }

        /// <summary>
        /// Returns null when the group does not exist.
        /// </summary>
        public List<Guide> GetGroupListByGroupId(int groupId)
        {
            if (_groups.ContainsKey(groupId))
            {
                return _groups[groupId];
            }
            return null;
        }
    }
}
