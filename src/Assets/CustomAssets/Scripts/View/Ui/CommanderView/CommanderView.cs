/*
 * Builds the commander screen with two tabs, a player info tab and a commander skill tab, filled
 * once from PlayerModel.PlayerData when the window starts. Start wires the buttons and toggles.
 * InitInfoView then fills in the name, level, power, top hero and energy. InitSkillView creates
 * one SkillItem per entry of the commander skill list and shows the first one in the detail panel.
 * While enabled, the view listens to the static SkillItem click broadcast to swap the detail
 * panel, and to player-data and resource events to refresh the name and energy bar; the rename and
 * energy buttons open RenameView and EnergyChargeView as popups.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui.CommanderModelView;
using CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.CommanderView
{
    /// <summary>
    /// 指挥官
    /// </summary>
    public class CommanderView : Window<CommanderModelView>
    {
        [SerializeField]
        protected Button BackBtn;

        /// <summary>
        /// The two toggles switch between InfoTab and SkillTab, and both report to OnToggleChange.
        /// </summary>
        [SerializeField]
        protected CodToggle InfoToggle;
        [SerializeField]
        protected CodToggle SkillToggle;

        [SerializeField]
        protected GameObject InfoTab;
        [SerializeField]
        protected GameObject SkillTab;

        //个人信息
        [SerializeField]
        protected Button NameBtn;
        [SerializeField]
        protected Text NameText;

        [SerializeField]
        protected Text InfoLine1Text;
        [SerializeField]
        protected Text InfoLine2Text;
        [SerializeField]
        protected Text InfoLine3Text;

        [SerializeField]
        protected Button RankBtn;
        [SerializeField]
        protected Button WeaponBtn;
        [SerializeField]
        protected Button AddEnergyBtn;

        [SerializeField]
        protected Slider LvSlider;
        [SerializeField]
        protected Text LvText;
        [SerializeField]
        protected Text LvValueText;
        [SerializeField]
        protected Slider EnergySlider;
        [SerializeField]
        protected Text EnergyValueText;

        //技能详情
        [SerializeField]
        protected GameObject SkillItemSlot;
        /// <summary>
        /// Each skill entry is instantiated from this prefab as the last child of SkillItemSlot.
        /// </summary>
        [SerializeField]
        protected SkillItem SkillItemPrefab;

        [SerializeField]
        protected Image SkillIcon;
        [SerializeField]
        protected Text SkillName;
        [SerializeField]
        protected Text SkillUnlock;
        [SerializeField]
        protected Text SkillLevel;
        [SerializeField]
        protected Text SkillInfo;
        [SerializeField]
        protected Image SkillImg;

        /// <summary>
        /// The skill whose details fill the detail panel; it stays null when the commander skill
        /// list is empty.
        /// </summary>
        private SkillItem CurrentSkill = null;

        /// <summary>
        /// These subscriptions are paired with OnDisable, so a hidden window neither receives these
        /// events nor stays referenced by the static delegates.
        /// </summary>
        private void OnEnable()
        {
            SkillItem.OnClickAction += OnClickSkillItem;
            EventHelper.OnPlayerDataUpdate += OnChangeName;
            EventHelper.ResourceUpdate += OnUpdateEnergy;
        }

        private void OnDisable()
        {
            SkillItem.OnClickAction -= OnClickSkillItem;
            EventHelper.OnPlayerDataUpdate -= OnChangeName;
            EventHelper.ResourceUpdate -= OnUpdateEnergy;
        }

        /// <summary>
        /// Start runs once per window instance, so InitInfoView, InitSkillView and the button
        /// listeners they add are set up only once.
        /// </summary>
        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            // The handler is assigned rather than added. Both toggles share one handler that
            // recomputes both tabs.
            InfoToggle.onValueChanged = OnToggleChange;
            SkillToggle.onValueChanged = OnToggleChange;

            //字体
            InfoToggle.SetTextColor(new Color(1,0.47f,0),Color.black);
            SkillToggle.SetTextColor(new Color(1,0.47f,0),Color.black);

            InitInfoView();
            InitSkillView();
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
           
        }

        /// <summary>
        /// The argument is ignored. Each tab's visibility is read straight from its own toggle, so
        /// whichever toggle fired, both tabs end up matching the toggle states.
        /// </summary>
        private void OnToggleChange(bool args)
        {
            InfoTab.SetActive(InfoToggle.IsOn);
            SkillTab.SetActive(SkillToggle.IsOn);
        }

        private void InitSkillView()
        {
            SkillItem first = null;
            // The key is the player level that unlocks the skill and the value is the skill row.
            // The first entry enumerated becomes the skill shown initially.
            foreach (KeyValuePair<int, PVESkillList> pair in PlayerModel.PlayerData.CommanderSkillList)
            {
                var item = Utility.AddChildAsLastSibling(SkillItemPrefab, SkillItemSlot.transform, null);
                item.InitView(pair.Value, pair.Key);
                if (first == null)
                {
                    first = item;
                }
            }

            // With an empty list, first stays null and RefreshSkillInfo only logs.
            CurrentSkill = first;
            RefreshSkillInfo();
        }

        private void RefreshSkillInfo()
        {
            // Guards both an empty skill list and an item whose InitView has not run.
            if (CurrentSkill == null || CurrentSkill.Data == null)
            {
                Debug.Log("RefreshSkillInfo Error : Skill Data is null");
                return;
            }
            SkillIcon.sprite =
                CODUtil.GetSkillSpriteByName(CurrentSkill.Data.Icon);
            SkillIcon.SetNativeSize();
            SkillName.text = LangUtil.GetString(CurrentSkill.Data.Name);
            // The unlock label is visible only while the player is below the skill's unlock level.
            SkillUnlock.gameObject.SetActive(CurrentSkill.IsLocked);
            // Shows the skill's unlock level, not the player level, through the same text key the
            // info tab uses for the player level.
            SkillLevel.text = LangUtil.GetString("UI_Player_Text_SkillLv", CurrentSkill.UnlockLevel.ToString());
            SkillInfo.text = LangUtil.GetString(CurrentSkill.Data.Description);
        }

        private void OnClickSkillItem(SkillItem item)
        {
            // Clicking the skill already shown does nothing, so the panel is not rebuilt.
            // Highlighting on the items is handled by each SkillItem itself.
            if (CurrentSkill != item)
            {
                CurrentSkill = item;
                RefreshSkillInfo();
            }

        }

        //基本信息
        private void InitInfoView()
        {
            var playerData = PlayerModel.PlayerData;
            NameText.text = playerData.Name;
            //Level
            LvText.text = LangUtil.GetString("UI_Player_Text_SkillLv", playerData.CurrentLevel.ToString());
            // Total power is wrapped in a rich-text color tag before being inserted into the
            // localized line.
            InfoLine1Text.text = LangUtil.GetString("UI_Player_Text_TotalPower", 
                "<color=#FF7800>" + playerData.GetHeroesTotalPower() + "</color>");
            // theBestHero is dereferenced directly, so GetTopHero must return a hero here. Its
            // TypeId looks up the hero table row, whose Name is a text key that is localized on
            // the next line.
            var theBestHero = playerData.GetTopHero();
            var theBestHeroDetail =
                GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(theBestHero.TypeId).Name;
            var heroName = LangUtil.GetString(theBestHeroDetail);

            InfoLine2Text.text = LangUtil.GetString("UI_Player_Text_No1Name", heroName);
            InfoLine3Text.text = LangUtil.GetString("UI_Player_Text_No1Power", theBestHero.CombatEffectiveness.ToString());    
            // The bar targets the next level's exp row; at the top level there is no row for
            // CurrentLevel + 1, so the bar is shown full with the current exp only.
            var nextLvInfo = GdsManager.Instance.GetGds<GdsPlayerLevelData>()
                .GetItemById(playerData.CurrentLevel + 1);
            // Example: at level 5 with 120 exp and a level-6 row needing 300, the text reads
            // "120/300" and the slider has max 300 and value 120.
            if (nextLvInfo != null)
            {
                LvValueText.text = playerData.CurrentExp + "/" + nextLvInfo.PlayerExp;
                LvSlider.maxValue = nextLvInfo.PlayerExp;
                LvSlider.value = playerData.CurrentExp;
            }
            else
            {
                LvValueText.text = playerData.CurrentExp.ToString();
                // The slider max is left as it was, so the bar fills to its current maximum.
                LvSlider.value = LvSlider.maxValue;
            }
            // Example: 30 of 100 energy shows "30/100" with the slider at 30 of max 100.
            // OnUpdateEnergy repeats these three lines.
            EnergyValueText.text = playerData.Point + "/" + playerData.PointMax;
            EnergySlider.maxValue = playerData.PointMax;
            EnergySlider.value = playerData.Point;

            // Listeners are added here rather than in OnEnable, so they are registered once,
            // because InitInfoView runs only from Start.
            NameBtn.onClick.AddListener(OnClickRename);
            AddEnergyBtn.onClick.AddListener(OnClickAddEnergy);
            WeaponBtn.onClick.AddListener(OnClickArsenal);
            RankBtn.onClick.AddListener(OnClickRanking);
        }

        /// <summary>
        /// Only the name is refreshed on a player data update. Level, exp, power and top hero stay
        /// as InitInfoView set them.
        /// </summary>
        private void OnChangeName()
        {
            var playerData = PlayerModel.PlayerData;
            NameText.text = playerData.Name;
        }

        /// <summary>
        /// The resource type is ignored, so any resource push re-reads Point and PointMax from the
        /// player data.
        /// </summary>
        private void OnUpdateEnergy(PushResourceType pushResourceType)
        {
            var playerData = PlayerModel.PlayerData;
            EnergyValueText.text = playerData.Point + "/" + playerData.PointMax;
            EnergySlider.maxValue = playerData.PointMax;
            EnergySlider.value = playerData.Point;
        }

        //改名
        private void OnClickRename()
        {
            // Opened on the popup layer over this window, like the energy popup below.
            CODWindowManager.Instance.Open(UiViewEnum.RenameView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        //增加体力
        private void OnClickAddEnergy()
        {
            CODWindowManager.Instance.Open(UiViewEnum.EnergyChargeView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        private void OnClickRanking()
        {
            // Unlike the two popups, the ranking view opens on the window layer.
            CODWindowManager.Instance.Open(UiViewEnum.RankingView, null, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void OnClickArsenal()
        {
        }
    }
}
