using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// The outbuildings tab of the building detail window: one slot a configured outbuilding
    /// place, locked below the level that opens it, else showing the outbuilding set there.
    /// </summary>
    public class BuildingDetailAncillaryBox : MonoBehaviour
    {
        [SerializeField]
        protected BuildIngSubBuildRect Rect;
        [SerializeField]
        protected Transform Content;
        [SerializeField]
        protected RemoveBuildingView RemoveView;

        private readonly List<BuildIngSubBuildRect> _list = new List<BuildIngSubBuildRect>();

        private BuildingBaseModelView _building;
        private int _removeIndex;

        private void OnEnable()
        {
            BuildIngSubBuildRect.BuildClickAct += OnBuildClick;
            BuildIngSubBuildRect.ChangeClickAct += OnChangeClick;
            BuildIngSubBuildRect.DistoryClickAct += OnRemoveClick;
            RemoveBuildingView.RemoveWithoutItem += RemoveWithoutItem;
            RemoveBuildingView.RemoveWithItem += RemoveWithItem;
        }

        private void OnDisable()
        {
            BuildIngSubBuildRect.BuildClickAct -= OnBuildClick;
            BuildIngSubBuildRect.ChangeClickAct -= OnChangeClick;
            BuildIngSubBuildRect.DistoryClickAct -= OnRemoveClick;
            RemoveBuildingView.RemoveWithoutItem -= RemoveWithoutItem;
            RemoveBuildingView.RemoveWithItem -= RemoveWithItem;
        }

        // An empty slot opens the outbuilding list to set one in; a filled one, to change it.
        private void OnBuildClick(int index)
        {
            OnChangeClick(index, 0);
        }

        private void OnChangeClick(int index, int id)
        {
            CODWindowManager.Instance.Open(UiViewEnum.SubBuildingListView, new SubBuildingData { BaseModelView = _building, Index = index, Id = id }, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        // A filled slot's remove asks how: for its material, or kept whole with the protection item (config 99).
        private void OnRemoveClick(int index, int id)
        {
            _removeIndex = index;
            RemoveView.gameObject.SetActive(true);
            RemoveView.SetData(GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(id));
        }

        private void RemoveWithoutItem()
        {
            PlayerNetManager.RemoveOutBuilding(_building.Id, _removeIndex, 0);
            SetData(_building);
        }

        private void RemoveWithItem()
        {
            // Without the item nothing is removed.
            var item = PlayerModel.PlayerData.GetProtoItemByCfgId(99);
            if (item != null)
            {
                PlayerNetManager.RemoveOutBuilding(_building.Id, _removeIndex, item.Id);
                SetData(_building);
            }
        }

        // The building's table row lists, a slot each, the level that opens the slot; slots count
        // from 1 and hold the config id of their outbuilding, 0 when empty.
        public void SetData(BuildingBaseModelView buildingBaseModelView)
        {
            foreach (var rect in _list)
            {
                Destroy(rect.gameObject);
            }
            _list.Clear();
            _building = buildingBaseModelView;
            var levels = buildingBaseModelView.GdsBuildingBasic.UnlockLevel;
            for (int i = 0; i < levels.Count; i++)
            {
                var rect = Utility.AddChildAsLastSibling(Rect, Content);
                rect.SetIndex(i + 1);
                rect.SetType(buildingBaseModelView.Level < levels[i], buildingBaseModelView.BuildingTypeId, levels[i]);
                int id;
                buildingBaseModelView.OutBuildingDic.TryGetValue(i + 1, out id);
                rect.SetData(id, buildingBaseModelView.BuildingTypeId);
                _list.Add(rect);
            }
        }
    }
}
