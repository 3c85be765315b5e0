/*
 * Shows a window that lists the buildings the player can build, grouped under five tabs. Four tabs
 * each map a BuildListType to a region config: UpdateList takes that region's building ids, sorts
 * them and creates one BuildingRect row per id in the scroll view. The fifth tab swaps the scroll
 * for a decoration panel. While the window is enabled it subscribes to the static BuildingRect
 * click delegates, so a click on any row lands here. A build click may ask the player to pay gold,
 * then places the building in the city and closes windows. _lastBuildingListType is shared by all
 * of these: RefreshSelectToggle and UpdateList write it, and SetToggleOn reads it.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.Building;
using CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.View.Ui.BuildingListView;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.BuildingListView
{
    public class BuildingListView : Window<BuildingListModelView>
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected CodToggle Tog1;
        [SerializeField]
        protected CodToggle Tog2;
        [SerializeField]
        protected CodToggle Tog3;
        [SerializeField]
        protected CodToggle Tog4;
        [SerializeField]
        protected CodToggle Tog5;
        [SerializeField]
        protected ScrollRect Scroll;
        [SerializeField]
        protected BuildingRect Rect;

        [SerializeField] 
        protected BuildingListDecorateView DecorateScroll;

        /// <summary>
        /// Rows currently shown in the scroll; UpdateList destroys and clears them all before it
        /// builds a new set.
        /// </summary>
        private List<BuildingRect> _list=new List<BuildingRect>();

        /// <summary>
        /// Tab to show on the next Init or Refresh; starts on the first tab until a selected
        /// building or a tab change moves it.
        /// </summary>
        private BuildListType _lastBuildingListType = BuildListType.BuildType1;

        /// <summary>
        /// Runs on every enable, so the list is rebuilt each time the window is shown; the static
        /// subscriptions made here must be undone in OnDisable or a hidden window would still react
        /// to row clicks.
        /// </summary>
        protected void OnEnable()
        {
            BuildingRect.OnBuildClickAction += OnBuildClickAction;
            BuildingRect.OnPlaceClickAction += OnPlaceClickAction;
            if (VersionBranch.IsFuture)
            {
                Tog5.gameObject.SetActive(false);
            }
            BackBtn.onClick.AddListener(OnBackClick);
            InitBuildingList();
        }

        protected void OnDisable()
        {
            BuildingRect.OnBuildClickAction -= OnBuildClickAction;
            BuildingRect.OnPlaceClickAction -= OnPlaceClickAction;
            BackBtn.onClick.RemoveListener(OnBackClick);
        }

        /// <summary>
        /// Same steps as InitBuildingList without rewiring the toggles, so data changes keep the
        /// current (or selected-building) tab and rebuild its rows.
        /// </summary>
        protected  override void Refresh(object dataChangedInfos = null)
        {
            // Must run before SetToggleOn and UpdateList, because it may move
            // _lastBuildingListType to the region that holds ModelView.SelectBuildingCfgId.
            RefreshSelectToggle();
            SetToggleOn(_lastBuildingListType);
            // The decoration tab shows a red point whenever the player holds at least one packaged
            // decoration building.
            Tog5.SetRedPoint(PlayerModel.PlayerData.PackageDecorationBuildingDic.Count > 0);
            UpdateList(_lastBuildingListType);
        }

        private void InitBuildingList()
        {
            RefreshSelectToggle();
            SetToggleOn(_lastBuildingListType);
            // Handlers are assigned with = rather than added, so each enable replaces them instead
            // of stacking them; the decoration tab gets its own handler.
            Tog1.onValueChanged = OnTogValeChange;
            Tog2.onValueChanged = OnTogValeChange;
            Tog3.onValueChanged = OnTogValeChange;
            Tog4.onValueChanged = OnTogValeChange;
            Tog5.onValueChanged = OnDecorateSelect;
            Tog5.SetRedPoint(PlayerModel.PlayerData.PackageDecorationBuildingDic.Count > 0);
            UpdateList(_lastBuildingListType);
        }

        /// <summary>
        /// Invoked by a row's Place button with the building type id; hands placement to the city
        /// view, then closes this window without animation.
        /// </summary>
        private void OnPlaceClickAction(int id)
        {
            CityView.PlaceDecorationBuildingByTypeId(id);
           Close(WindowAni.CloseAniNone);
        }

        /// <summary>
        /// obj is the building type id. A positive gold cost for level 1 means the player must
        /// confirm paying gold in a message box, and the build runs only from that confirm
        /// callback. A cost of zero or less builds at once.
        /// </summary>
        private void OnBuildClickAction(int obj)
        {
            int cost = BuildingManager.GetResourceNeedGold(PlayerModel.PlayerData, obj, 1);
            if (cost > 0)
            {
                MessageBoxUtils.ShowNeedGoldMessageBox(LangUtil.GetString(string.Format("We Need More Resources!!! use {0}gold ?", cost)), cost, PlayerModel.PlayerData.Gold, () => CreateBuildingToScene(obj));
            }
            else
            {
                CreateBuildingToScene(obj);
            }
        }

        /// <summary>
        /// While a guide has set a placement position, the building is created at that coordinate
        /// with the current server time. The flag is then cleared so later builds use the default
        /// placement. Afterwards windows are closed down to PveHomeNewView, and then this window.
        /// </summary>
        private void CreateBuildingToScene(int typeId)
        {
            if (CityView.GuideSetPos)
            {
                CityView.CreateBuildingByTypeId(typeId, CityView.GuideSetCoord, Utility.GetServerTime());
                CityView.GuideSetPos = false;
            }
            else
            {
                CityView.CreateBuildingByTypeId(typeId);
            }
            CODWindowManager.Instance.CloseUntil(UiViewEnum.PveHomeNewView, true);
            
            Close(WindowAni.CloseAniNone);
        }

        private void Empty()
        {
        }

        /// <summary>
        /// The bool is ignored. _lastBuildingListType is not changed here, so a later Refresh
        /// returns to the last building tab rather than staying on decorations.
        /// </summary>
        private void OnDecorateSelect(bool obj)
        {
            DecorateScroll.gameObject.SetActive(true);
            Scroll.gameObject.SetActive(false);
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        /// <summary>
        /// A tab switch fires for the toggle turning off as well; those calls return early. The on
        /// call finds which of the four tabs is now on and rebuilds the list for it.
        /// </summary>
        void OnTogValeChange(bool obj)
        {
            if (!obj) return;
            DecorateScroll.gameObject.SetActive(false);
            Scroll.gameObject.SetActive(true);
            if (Tog1.IsOn)
            {
                UpdateList(BuildListType.BuildType1);
            }
            if (Tog2.IsOn)
            {
                UpdateList(BuildListType.BuildType2);
            }
            if (Tog3.IsOn)
            {
                UpdateList(BuildListType.BuildType3);
            }
            if (Tog4.IsOn)
            {
                UpdateList(BuildListType.BuildType4);
            }
        }

        /// <summary>
        /// Records the tab first so Refresh can restore it. The enum value is used directly as the
        /// region config id, for example BuildListType.BuildType2 looks up region (int)BuildType2.
        /// </summary>
        private void UpdateList(BuildListType blt)
        {
            _lastBuildingListType = blt;
            foreach (var br in _list)
            {
                Destroy(br.gameObject);
            }
            _list.Clear();
            int industry = (int)blt;
            Region region = GdsManager.Instance.GetGds<GdsRegion>().GetItemById(industry);
            // The ids are copied into a new list, so sorting never reorders the region config's
            // own BuildingID collection.
            var tempList = new List<int>();
            foreach (int buildingid in region.BuildingID)
            {
                tempList.Add(buildingid);
            }
            tempList.Sort(BuildSort);
            foreach (int buildingid in tempList)
            {
                BuildingRect br = Rect.AddChildAsLastSibling(Scroll.content);
                br.SetData(buildingid);
                // The row matching the building selected in the model view gets its jump-remind
                // marker turned on.
                if(ModelView.SelectBuildingCfgId==buildingid)
                    br.SetJumpRemindOn();
                _list.Add(br);
            }
        }

        /// <summary>
        /// Comparison for List.Sort: unlocked buildings (front building met for level 1) come
        /// before locked ones, and among unlocked ones a higher Sort value comes first. Example: a
        /// unlocked with Sort 5 and b unlocked with Sort 3 gives -1, so a is listed first. Two
        /// locked ids compare equal, and since List.Sort is not stable their order may vary.
        /// </summary>
        private int BuildSort(int ida, int idb)
        {
            bool aIsOpen = BuildingManager.CheckFrontBuilding(PlayerModel.PlayerData, ida, 1);
            bool bIsOpen = BuildingManager.CheckFrontBuilding(PlayerModel.PlayerData, idb, 1);

            if (!aIsOpen)
            {
                if (!bIsOpen) return 0;
                return 1;
            }
            if (!bIsOpen) return -1;
                   
            BuildingBasic a = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(ida);
            BuildingBasic b = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(idb);
            if (a.Sort > b.Sort)
                return -1;
            if (a.Sort < b.Sort)
                return 1;
            return 0;
        }

        /// <summary>
        /// Clears all five tabs, then turns on the single one matching the type; BuildType5 turns
        /// on the decoration tab.
        /// </summary>
        private void SetToggleOn(BuildListType buildListType)
        {
            Tog1.IsOn = false;
            Tog2.IsOn = false;
            Tog3.IsOn = false;
            Tog4.IsOn = false;
            Tog5.IsOn = false;
            switch (buildListType)
            {
                case BuildListType.BuildType1:
                    Tog1.IsOn = true;
                    break;
                case BuildListType.BuildType2:
                    Tog2.IsOn = true;
                    break;
                case BuildListType.BuildType3:
                    Tog3.IsOn = true;
                    break;
                case BuildListType.BuildType4:
                    Tog4.IsOn = true;
                    break;
                case BuildListType.BuildType5:
                    Tog5.IsOn = true;
                    break;
            }
        }

        /// <summary>
        /// Scans every region config for the selected building id. If several regions contain it,
        /// the last one visited wins; if none does, _lastBuildingListType keeps its previous value.
        /// The region key is cast back to BuildListType.
        /// </summary>
        private void RefreshSelectToggle()
        {
            var regionDic = GdsManager.Instance.GetGds<GdsRegion>().GetAllItem();
            foreach (var VARIABLE in regionDic)
            {
                if (VARIABLE.Value.BuildingID.Contains(ModelView.SelectBuildingCfgId))
                {
                    _lastBuildingListType = (BuildListType) VARIABLE.Key;
                }
            }
        }
    }
}
