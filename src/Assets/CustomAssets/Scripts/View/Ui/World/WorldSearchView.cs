/*
 * Runs a search window where the player picks a target kind (monster or one of four resources)
 * with toggles, picks a level on a slider, and jumps the world map to a matching tile. Selecting a
 * toggle calls ModelView.SetTab, and Refresh then reads ModelView.CurrentTab to set the slider's
 * range from that tab's maximum and restore the level last picked for it. The static LastOpenTab
 * and LastChoose*Level fields carry the tab and levels across openings: OnEnable re-selects the
 * remembered toggle, and UpdateLastInfo writes them back on Back or on a successful search.
 * Listeners are added in OnEnable and removed in OnDisable, so each opening holds exactly one set.
 */
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.World;
using CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.World;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.World
{
    public class WorldSearchView : Window<WorldSearchModelView>
    {
        [SerializeField] protected Button BackButton;
        [SerializeField] protected CodToggle MonsterButton;
        [SerializeField] protected CodToggle CanButton;
        [SerializeField] protected CodToggle SteelButton;
        [SerializeField] protected CodToggle OilButton;
        [SerializeField] protected CodToggle MetalButton;
        [SerializeField] protected Button SubButton;
        [SerializeField] protected Button AddButton;
        [SerializeField] protected Slider DragSlider;
        [SerializeField] protected Text CurrentLevelText;
        [SerializeField] protected Text MaxLevelText;
        [SerializeField] protected Button SearchButton;
        [SerializeField] protected Text DragLevelText;

        /// <summary>
        /// Tab indexes 0 to 4 mean monster, can, steel, oil and tombarthite in every switch of this
        /// class. These fields are static, so they outlive the window between openings.
        /// </summary>
        public static int LastOpenTab = 0;
        /// <summary>
        /// Last slider value chosen on each tab. They start at 0, which lies below the minimum of 1
        /// that Refresh applies.
        /// </summary>
        public static float LastChooseMonsterLevel;
        public static float LastChooseCanLevel;
        public static float LastChooseSteelLevel;
        public static float LastChooseOilLevel;
        public static float LastChooseTombarthiteLevel;

        /// <summary>
        /// The remembered value is assigned before minValue and maxValue are set, so the slider
        /// clamps it to whatever range it had at that moment. For example, the steel tab with
        /// ResMaxLevel[Steel] = 6 and LastChooseSteelLevel = 3 gives a 1..6 slider and the texts
        /// "3", "/6" and "Lv.3". A tab outside 0 to 4 leaves maxLevel at 0.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            int maxLevel = 0;
            switch (ModelView.CurrentTab)
            {
                case 0:
                    maxLevel = ModelView.MaxMonsterLevel;
                    DragSlider.value = LastChooseMonsterLevel;
                    break;
                case 1:
                    maxLevel = ModelView.ResMaxLevel[ResourceType.Can];
                    DragSlider.value = LastChooseCanLevel;
                    break;
                case 2:
                    maxLevel = ModelView.ResMaxLevel[ResourceType.Steel];
                    DragSlider.value = LastChooseSteelLevel;
                    break;
                case 3:
                    maxLevel = ModelView.ResMaxLevel[ResourceType.Oil];
                    DragSlider.value = LastChooseOilLevel;
                    break;
                case 4:
                    maxLevel = ModelView.ResMaxLevel[ResourceType.Tombarthite];
                    DragSlider.value = LastChooseTombarthiteLevel;
                    break;
            }
            DragSlider.minValue = 1;
            DragSlider.maxValue = maxLevel;
            UpdateTextView();
        }

        public void OnEnable()
        {
            // The toggle is switched on before any handler is subscribed below, so this restore
            // does not run OnMonsterClick or the other handlers.
            switch (LastOpenTab)
            {
                case 0:
                    MonsterButton.IsOn = true;
                    break;
                case 1:
                    CanButton.IsOn = true;
                    break;
                case 2:
                    SteelButton.IsOn = true;
                    break;
                case 3:
                    OilButton.IsOn = true;
                    break;
                case 4:
                    MetalButton.IsOn = true;
                    break;
            }

            BackButton.onClick.AddListener(OnBackClick);
            MonsterButton.onValueChanged += OnMonsterClick;
            CanButton.onValueChanged += OnCanClick;
            SteelButton.onValueChanged += OnSteelClick;
            OilButton.onValueChanged += OnOilClick;
            MetalButton.onValueChanged += OnMetalClick;
            SubButton.onClick.AddListener(OnSubClick);
            AddButton.onClick.AddListener(OnAddClick);
            SearchButton.onClick.AddListener(OnSearchClick);
            DragSlider.onValueChanged.AddListener(OnSliderMove);
        }

        public void OnDisable()
        {
            BackButton.onClick.RemoveListener(OnBackClick);
            MonsterButton.onValueChanged -= OnMonsterClick;
            CanButton.onValueChanged -= OnCanClick;
            SteelButton.onValueChanged -= OnSteelClick;
            OilButton.onValueChanged -= OnOilClick;
            MetalButton.onValueChanged -= OnMetalClick;
            SubButton.onClick.RemoveListener(OnSubClick);
            AddButton.onClick.RemoveListener(OnAddClick);
            SearchButton.onClick.RemoveListener(OnSearchClick);
            DragSlider.onValueChanged.RemoveListener(OnSliderMove);
        }

        private void OnSliderMove(float arg0)
        {
            UpdateTextView();
        }

        /// <summary>
        /// A false value is ignored, so only the toggle that turns on changes the tab.
        /// </summary>
        private void OnMonsterClick(bool isOn)
        {
            if(isOn)
                ModelView.SetTab(0);
        }

        private void OnCanClick(bool isOn)
        {
            if(isOn)
                ModelView.SetTab(1);
        }

        private void OnSteelClick(bool isOn)
        {
            if(isOn)
                ModelView.SetTab(2);
        }

        private void OnOilClick(bool isOn)
        {
            if(isOn)
                ModelView.SetTab(3);
        }

        private void OnMetalClick(bool isOn)
        {
            if(isOn)
                ModelView.SetTab(4);
        }

        /// <summary>
        /// The slider clamps the new value to its range, so pressing minus at level 1 keeps 1. The
        /// change also reaches OnSliderMove through the slider's own listener.
        /// </summary>
        private void OnSubClick()
        {
            DragSlider.value -= 1;
            UpdateTextView();
        }

        private void OnAddClick()
        {
            DragSlider.value += 1;
            UpdateTextView();
        }

        private void UpdateTextView()
        {
            CurrentLevelText.text = DragSlider.value.ToString();
            MaxLevelText.text = "/" + DragSlider.maxValue;
            DragLevelText.text = "Lv." + DragSlider.value;
        }

        /// <summary>
        /// The current tab is turned into a world point type, and the slider value is truncated to
        /// an int level. ViewportData is then asked for a point of that type and level. On a hit,
        /// the map is told to go to the tile, the point's data is posted, the choices are saved,
        /// and the window closes without animation. Otherwise a localized "no result" tip is shown
        /// and the window stays open.
        /// </summary>
        private void OnSearchClick()
        {
            WorldPointType pointType = GetTypeByTab(ModelView.CurrentTab);
            int useLevel = (int) DragSlider.value;
            TilePoint tilePoint = NoObjSingleton<ViewportData>.Instance.GetPointByWorldTypeByLevel(pointType, useLevel);
            // A negative X or Z coordinate is read as "nothing found".
            if (tilePoint.X >= 0 && tilePoint.Z >= 0)
            {
                FunUtil.SafePostEvent(WorldMapView.GotoTile, tilePoint);
                TilePointData clansPoint = NoObjSingleton<ViewportData>.Instance.GetPoint(tilePoint);
                FunUtil.SafePostEvent(EventHelper.OnWorldSearchData, clansPoint);
                LastOpenTab = ModelView.CurrentTab;
                UpdateLastInfo();
                Close(WindowAni.CloseAniNone);
            }
            else
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("UI_World_Error_No_Result"));
            }
        }

        /// <summary>
        /// Uses the same 0 to 4 tab order as the rest of the class. Any other tab yields
        /// PointtypeNone.
        /// </summary>
        private WorldPointType GetTypeByTab(int tab)
        {
            WorldPointType targetPointType = WorldPointType.PointtypeNone;
            switch (tab)
            {
                case 0:
                    targetPointType = WorldPointType.PointtypeMonster;
                    break;
                case 1:
                    targetPointType = WorldPointType.PointtypeResourceCan;
                    break;
                case 2:
                    targetPointType = WorldPointType.PointtypeResourceSteel;
                    break;
                case 3:
                    targetPointType = WorldPointType.PointtypeResourceOil;
                    break;
                case 4:
                    targetPointType = WorldPointType.PointtypeResourceTombarthite;
                    break;
            }

            return targetPointType;
        }

        /// <summary>
        /// Saves the slider state before closing, so the next opening restores the same tab and
        /// level.
        /// </summary>
        private void OnBackClick()
        {
            UpdateLastInfo();
            Close(WindowAni.CloseAniNone);
        }

        /// <summary>
        /// Only the current tab's level is stored. The other tabs keep the values saved earlier.
        /// </summary>
        private void UpdateLastInfo()
        {
            LastOpenTab = ModelView.CurrentTab;
            switch (ModelView.CurrentTab)
            {
                case 0:
                    LastChooseMonsterLevel = DragSlider.value;
                    break;
                case 1:
                    LastChooseCanLevel = DragSlider.value;
                    break;
                case 2:
                    LastChooseSteelLevel = DragSlider.value;
                    break;
                case 3:
                    LastChooseOilLevel = DragSlider.value;
                    break;
                case 4:
                    LastChooseTombarthiteLevel = DragSlider.value;
                    break;
            }
        }
    }
}
