using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.ModelView.Building;
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// The outbuildings tab of the building detail window: one slot a configured outbuilding
    /// place, locked below the level that opens it, else showing what is set there.
    /// </summary>
    public class BuildingDetailAncillaryBox : MonoBehaviour
    {
        [SerializeField]
        protected BuildIngSubBuildRect Rect;
        [SerializeField]
        protected Transform Content;

        private readonly List<BuildIngSubBuildRect> _list = new List<BuildIngSubBuildRect>();

        // The building's table row lists, a slot each, the level that opens the slot.
        public void SetData(BuildingBaseModelView buildingBaseModelView)
        {
            foreach (var rect in _list)
            {
                Destroy(rect.gameObject);
            }
            _list.Clear();
            var levels = buildingBaseModelView.GdsBuildingBasic.Outbuildings;
            for (int i = 0; i < levels.Count; i++)
            {
                var rect = Utility.AddChildAsLastSibling(Rect, Content);
                rect.SetIndex(i);
                rect.SetType(buildingBaseModelView.Level < levels[i], buildingBaseModelView.BuildingTypeId, levels[i]);
                int id;
                buildingBaseModelView.OutBuildingDic.TryGetValue(i, out id);
                rect.SetData(id, buildingBaseModelView.BuildingTypeId);
                _list.Add(rect);
            }
        }
    }
}
