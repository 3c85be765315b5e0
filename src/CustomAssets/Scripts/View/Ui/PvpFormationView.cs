/*
 * Drives the PvP formation window: it builds one card per hero allowed into battle, keeps card
 * selection and visibility in step with the formation scene, and sends the finished layout off to
 * march, save or view. Start reads the player's formation type to pick which panels show and which
 * stored preset loads, and hands that preset to FillServerData listeners to lay out.
 * FormationSceneMain raises RectIdChange when a hero enters, leaves or swaps a slot. The handler
 * updates _members and the cards' selected flags, then recomputes the hero count, the strength and
 * the button and caution state. Sorting, auto placement and auto fill all work from the same
 * _cardDic, and the formation button calls OnFight or OnSave depending on the formation type.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.Formation;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using BattleLogic.Model;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Formation;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui
{
    public class PvpFormationView : Window<PvpFormationModelView>
    {
        /// <summary>
        /// Cards keyed by hero KeyId, filled once in Start. A selected card is a hero placed in the
        /// formation, and it is kept hidden in the list.
        /// </summary>
        private readonly Dictionary<long, FormationRect> _cardDic = new Dictionary<long, FormationRect>();

        /// <summary>
        /// Text colours that SetFormationButtonActive gives the formation button label when it is
        /// enabled or disabled.
        /// </summary>
        public static Color ActiveColor = new Color(0.62f, 0.12f, 0.04f);
        public static Color DeactiveColor = new Color(0.2f, 0.2f, 0.2f);


        /// <summary>
        /// OnViewClick posts true to ShowHeroOrNot and OnNoViewClick posts false. OnFormationQuit
        /// fires on leaving, FillServerData carries a preset to lay out, and ResetHero carries a
        /// hero id that RectIdChange refused because the hero limit was reached.
        /// </summary>
        public static Action<bool> ShowHeroOrNot;
        public static Action OnFormationQuit;
        public static Action<RectInfoList> FillServerData;
        public static Action<long> ResetHero;

        private Google.Protobuf.Collections.RepeatedField<RectInfoList> _allFromationData;

        /// <summary>
        /// Active list filter; ArmsType.All shows every unselected card.
        /// </summary>
        private ArmsType _currentSortType;

        /// <summary>
        /// Preset last loaded or saved. CheckFormationChange compares the scene against it, and
        /// OnFight and OnSave take its Index, using 0 when it is null.
        /// </summary>
        private RectInfoList _curretSelectFormation;

        /// <summary>
        /// Hero limit taken from the player's level row (HeroControl). It is 0 when that row is
        /// missing, and then RectIdChange refuses every new hero.
        /// </summary>
        private int _heroMaxCount;
        /// <summary>
        /// Toggled by OnSortClick and fed to the sort menu animator as "IsShow".
        /// </summary>
        private bool _isBtnShow;
        private bool _isHeroShow;
        /// <summary>
        /// True when the formation type is Defend; it is passed to GetCanBattleHero and
        /// RefreshRectInfo.
        /// </summary>
        private bool _isDefend;

        /// <summary>
        /// Hero ids that RectIdChange reports as sitting in slots; UpdateStrengthCountUi sums over
        /// this set, not over the selected cards.
        /// </summary>
        private readonly HashSet<long> _members = new HashSet<long>();
        /// <summary>
        /// The highlighted filter image and its hidden button are tracked so that DisBefore can
        /// restore them when another filter is picked.
        /// </summary>
        private GameObject _sortImg;

        private GameObject _sortObj;

        [SerializeField] protected Button BackBtn;

        [SerializeField] protected Animator BtnsAni;

        [SerializeField] protected Dropdown DropdownList;

        [SerializeField] protected Button FormationButton;
        [SerializeField] protected Image FormationCaution;
        [SerializeField] protected Text FormationText;
        [SerializeField] protected Button AutoFormationBtn;
        [SerializeField] protected Button AutoFillBtn;

        [SerializeField] protected Text HeroCountTxt;

        [SerializeField] protected FormationRect Item;

        [SerializeField] protected Button NoViewBtn;

        [SerializeField] protected Button ViewBtn;

        [SerializeField] protected ScrollView Scroll;

        [SerializeField] protected Button SortAllBtn;

        [SerializeField] protected Image SortAllImg;

        [SerializeField] protected Button SortBtn;

        [SerializeField] protected Button SortMachineBtn;

        [SerializeField] protected Image SortMachineImg;

        [SerializeField] protected Button SortPlaneBtn;

        [SerializeField] protected Image SortPlaneImg;

        [SerializeField] protected Button SortTankBtn;

        [SerializeField] protected Image SortTankImg;

        [SerializeField] protected Button SortTroopsBtn;

        [SerializeField] protected Image SortTroopsImg;

        [SerializeField] protected Text StrengthTxt;

        [SerializeField] protected GameObject HeroSelectView;
        [SerializeField] protected GameObject FormationSettingsView;
        [SerializeField] protected GameObject DefendIcon;

        /// <summary>
        /// Subscribes and refreshes on every enable. On the first enable Unity runs this before
        /// Start, so _cardDic is still empty and RefreshHeroCard returns at once.
        /// </summary>
        protected void OnEnable()
        {
            FormationSceneMain.RectIdChange += RectIdChange;
            RefreshHeroCard();
        }

        protected void OnDisable()
        {
            // Unsubscribing keeps a disabled window from reacting to slot changes in the scene.
            FormationSceneMain.RectIdChange -= RectIdChange;
        }

        private void Start()
        {
            // Leaving is blocked while a forced guide is running.
            BackBtn.interactable = !ForceGuideManager.Instance.GetGuiding();
            BackBtn.onClick.AddListener(OnBackClick);
            SortBtn.onClick.AddListener(OnSortClick);
            SortAllBtn.onClick.AddListener(OnSortAllClick);
            SortTankBtn.onClick.AddListener(OnSortTankClick);
            SortMachineBtn.onClick.AddListener(OnSortMachineClick);
            SortPlaneBtn.onClick.AddListener(OnSortPlaneClick);
            SortTroopsBtn.onClick.AddListener(OnSortTroopsClick);
            ViewBtn.onClick.AddListener(OnViewClick);
            NoViewBtn.onClick.AddListener(OnNoViewClick);
            FormationButton.onClick.AddListener(OnFormationButtonClick);
            AutoFormationBtn.onClick.AddListener(OnAutoFormationClick);
            AutoFillBtn.onClick.AddListener(OnAutoFillClick);
            DropdownList.onValueChanged.AddListener(OnFormationSettingsClick);
            // _isDefend has to be set before the cards are built, because GetCanBattleHero filters
            // by it.
            _isDefend = PlayerModel.PlayerData.BattleFormationType == FormationType.Defend;
            foreach (var data in PlayerModel.PlayerData.GetCanBattleHero(_isDefend))
            {
                // Each card starts hidden; SwitchSort at the end of AllformationBack shows the
                // unselected ones. Dictionary.Add throws if two heroes share a KeyId.
                var go = Utility.AddChildAsLastSibling(Item, Scroll.content);
                go.SetData(data);
                go.gameObject.SetActive(false);
                _cardDic.Add(go.Ph.KeyId, go);
            }

            // The All filter starts out highlighted, matching _currentSortType.
            _sortImg = SortAllImg.gameObject;
            _sortObj = SortAllBtn.gameObject;
            _currentSortType = ArmsType.All;
            var levelData = GdsManager.Instance.GetGds<GdsPlayerLevelData>()
                .GetItemById(PlayerModel.PlayerData.CurrentLevel);
            _heroMaxCount = levelData == null ? 0 : levelData.HeroControl;
            // The dropdown options must exist before AllformationBack sets DropdownList.value.
            LayoutFormationSettings();
            UpdateHeroCountUi();
            UpdateStrengthCountUi();
            AllformationBack();
        }

        /// <summary>
        /// Picks the panels and the first preset by formation type. View builds a list from
        /// ViewFormationMap (hero id to position), posts it and hides all editing UI. Defend loads
        /// preset 0 of type 2 and hides the dropdown. Every other type loads preset 0 of type 1
        /// through the dropdown handler; the label reads FIGHT!, or SAVE for Setting.
        /// </summary>
        void AllformationBack()
        {
            if (PlayerModel.PlayerData.BattleFormationType == FormationType.View)
            {
                RectInfoList rectInfoList = new RectInfoList();
                foreach (var item in PlayerModel.PlayerData.ViewFormationMap)
                {
                    RectInfo rectInfo = new RectInfo();
                    rectInfo.HeroId = item.Key;
                    rectInfo.Position = item.Value;
                    rectInfoList.RectInfos.Add(rectInfo);
                }
                Utility.SafePostEvent(FillServerData, rectInfoList);
                HeroSelectView.SetActive(false);
                FormationSettingsView.SetActive(false);
                FormationButton.gameObject.SetActive(false);
                DefendIcon.gameObject.SetActive(false);
            }
            else if (PlayerModel.PlayerData.BattleFormationType == FormationType.Defend)
            {
                HeroSelectView.SetActive(true);
                FormationSettingsView.SetActive(true);
                FormationButton.gameObject.SetActive(true);
                DefendIcon.gameObject.SetActive(true);
                DropdownList.gameObject.SetActive(false);
                FormationText.text = "SAVE";
                // Index 0, type 2 — the same type that OnSave writes for Defend.
                OnFormationChange(0, 2);
            }
            else
            {
                HeroSelectView.SetActive(true);
                FormationSettingsView.SetActive(true);
                FormationButton.gameObject.SetActive(true);
                DefendIcon.gameObject.SetActive(false);
                // Setting the dropdown value fires OnFormationSettingsClick only if the value
                // changes, so preset 0 is loaded here as well.
                DropdownList.value = 0;
                OnFormationSettingsClick(0);
                FormationText.text = "FIGHT!";
                if (PlayerModel.PlayerData.BattleFormationType == FormationType.Setting)
                {
                    FormationText.text = "SAVE";
                }
            }
            // Cards were created hidden; this shows the unselected ones under the All filter.
            SwitchSort(ArmsType.All);
        }

        /// <summary>
        /// The fight button needs at least one selected hero, and every selected hero must have
        /// soldiers. The save button needs no selected hero without soldiers, plus a change from
        /// the stored preset. The View type leaves the button alone. The caution icon shows if any
        /// selected hero is not at full soldiers, or if the count is under the limit while some
        /// unselected hero has a free slot of its kind. Example: limit 5, 3 selected, one
        /// unselected plane and 2 free plane rects, so the caution shows.
        /// </summary>
        private void UpdateFormationButton()
        {
            var containsSoldier = false;
            var notFullHeroCandiate = false;
            var containsNotFullSoldier = false;
            foreach (var item in _cardDic)
            {
                if (item.Value.GetSelect())
                {
                    containsSoldier = true;
                    if (!item.Value.HaveSoldier())
                    {
                        notFullHeroCandiate = true;
                    }

                    if (!item.Value.HaveFullSoldier())
                    {
                        containsNotFullSoldier = true;
                    }
                }

            }

            bool fightBtnInteractable = containsSoldier && !notFullHeroCandiate;
            bool saveBtnInteractable = !notFullHeroCandiate;
            if (PlayerModel.PlayerData.BattleFormationType == FormationType.Attack)
            {
                SetFormationButtonActive(fightBtnInteractable);
            }
            else if (PlayerModel.PlayerData.BattleFormationType == FormationType.Setting || PlayerModel.PlayerData.BattleFormationType == FormationType.Defend)
            {
                // Saving an unchanged layout is disabled, so the button only lights up after the
                // player edits the preset.
                SetFormationButtonActive(saveBtnInteractable && CheckFormationChange());
            }

            bool isFull = false;
            var availableOtherCount = GetAvailableOtherCount();
            var availablePlaneCount = GetAvailablePlaneCount();
            var curOtherRectCount = FormationSceneMain.Instance.GetAvailableOtherRectCount();
            var curPlaneRectCount = FormationSceneMain.Instance.GetAvailablePlaneRectCount();
            var selectHeroCount = GetSelectHeroCount();

            // A partly filled hero triggers the caution even when the hero limit is already
            // reached.
            if (containsNotFullSoldier)
            {
                isFull = true;
            }
            else if (selectHeroCount < _heroMaxCount)
            {
                if (availableOtherCount > 0 && curOtherRectCount > 0)
                {
                    isFull = true;
                }

                if (availablePlaneCount > 0 && curPlaneRectCount > 0)
                {
                    isFull = true;
                }
            }

            FormationCaution.gameObject.SetActive(isFull);
        }

        private void SetFormationButtonActive(bool active)
        {
            FormationButton.interactable = active;
            FormationText.color = active ? ActiveColor : DeactiveColor;
        }

        /// <summary>
        /// Compares the two lists as multisets: each stored RectInfo is removed from the scene list
        /// by RectInfo.Equals. A miss or a leftover means a change. Example: stored {A@1, B@2}
        /// against scene {A@1, B@3}: B@2 is not found, so the result is true.
        /// </summary>
        private bool CheckFormationChange()
        {
            var serverList = _curretSelectFormation.RectInfos;
            var newList = FormationSceneMain.Instance.GetListData();
            foreach (var rectInfo in serverList)
            {
                if (!newList.Remove(rectInfo))
                {
                    return true;
                }
            }

            return newList.Count > 0;
        }
        
        /// <summary>
        /// Strength per hero is rank.Troops / armsData.PopulationCost * armsData.Power. Example:
        /// 1000 troops, cost 10, power 3 gives 300. Heroes whose data or rank row is missing add
        /// nothing.
        /// </summary>
        private void UpdateStrengthCountUi()
        {
            var power = 0f;
            foreach (var heroId in _members)
            {
                var heroInfo = PlayerModel.PlayerData.GetHeroDataByKeyId(heroId);
                if (heroInfo == null)
                {
                    continue;
                }
                var rank = GdsManager.Instance.GetGds<GdsRank>()
                    .GetItemById(heroInfo.Rank);
                if (rank == null)
                {
                    continue;
                }
                var armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(heroInfo.ArmsId);
                power += rank.Troops / armsData.PopulationCost * armsData.Power;
            }

            StrengthTxt.text = power.ToString();
        }
        
        private void UpdateHeroCountUi()
        {
            // Rich text: the selected count, then a grey, smaller "/limit".
            HeroCountTxt.text = string.Concat(GetSelectHeroCount(), "<color=#a6a6a7><size=50>/", _heroMaxCount,
                "</size></color>");
        }

        private int GetSelectHeroCount()
        {
            var count = 0;
            foreach (var item in _cardDic)
            {
                if (item.Value.GetSelect())
                {
                    count++;
                }
            }

            return count;
        }
        private int GetAvailablePlaneCount()
        {
            return GetUnselectHeroCountWithType(ArmsType.Plane);
        }

        /// <summary>
        /// "Other" covers machine, soldier and tank, and is paired with the scene's count of
        /// non-plane rects in UpdateFormationButton.
        /// </summary>
        private int GetAvailableOtherCount()
        {
            return GetUnselectHeroCountWithType(ArmsType.Machine)
                   + GetUnselectHeroCountWithType(ArmsType.Soldier)
                   + GetUnselectHeroCountWithType(ArmsType.Tank);
        }

        /// <summary>
        /// Counts unselected cards whose arms row has the given type; cards with no arms row are
        /// never counted.
        /// </summary>
        private int GetUnselectHeroCountWithType(ArmsType type)
        {
            int count = 0;
            foreach (var item in _cardDic)
            {
                if (!item.Value.GetSelect())
                {
                    ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(item.Value.Ph.ArmsId);
                    if (armsData != null && armsData.Type == (int) type)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        //返回按钮
        private void OnBackClick()
        {
            // The quit event is posted before the window closes. The scene then goes back to the
            // city if it came from CityScene, otherwise to PvpFormationComplete. OnFight also ends
            // through here.
            Utility.SafePostEvent(OnFormationQuit);
            Close(WindowAni.CloseAniNone);
            if (SceneLoadManager.Instance.LastSceneName == "CityScene")
            {
                SceneLoadManager.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
            }
            else
            {
                SceneLoadManager.Instance.LoadScene(SceneStateEnum.PvpFormationComplete);
            }
        }

        private void OnSortClick()
        {
            if (_isBtnShow)
            {
                _isBtnShow = false;
            }
            else
            {
                _isBtnShow = true;
            }

            // The animator is driven only from this flag, so the menu state and _isBtnShow stay in
            // step.
            BtnsAni.SetBool("IsShow", _isBtnShow);
        }
        private void OnSortAllClick()
        {
            // Each filter pick highlights its image, toggles the menu (which closes it when picked
            // from the open menu) and applies the filter.
            DisBefore(SortAllImg.gameObject, SortAllBtn.gameObject);
            OnSortClick();
            SwitchSort(ArmsType.All);
        }

        private void OnSortTankClick()
        {
            DisBefore(SortTankImg.gameObject, SortTankBtn.gameObject);
            OnSortClick();
            SwitchSort(ArmsType.Tank);
        }

        private void OnSortMachineClick()
        {
            DisBefore(SortMachineImg.gameObject, SortMachineBtn.gameObject);
            OnSortClick();
            SwitchSort(ArmsType.Machine);
        }

        private void OnSortPlaneClick()
        {
            DisBefore(SortPlaneImg.gameObject, SortPlaneBtn.gameObject);
            OnSortClick();
            SwitchSort(ArmsType.Plane);
        }

        private void OnSortTroopsClick()
        {
            DisBefore(SortTroopsImg.gameObject, SortTroopsBtn.gameObject);
            OnSortClick();
            // The troops button maps to ArmsType.Soldier.
            SwitchSort(ArmsType.Soldier);
        }

        /// <summary>
        /// Shows the previous button again and hides its image, then hides the new button behind
        /// its image, so the active filter appears as an image in place of its button.
        /// </summary>
        private void DisBefore(GameObject imgobj, GameObject objobj)
        {
            _sortImg.SetActive(false);
            _sortObj.SetActive(true);
            _sortImg = imgobj;
            _sortObj = objobj;
            _sortImg.SetActive(true);
            _sortObj.SetActive(false);
        }

        /// <summary>
        ///     分类显示
        /// </summary>
        private void SwitchSort(ArmsType type)
        {
            // Under All, unselected cards are shown and selected ones are left as they are. Under
            // a type filter, every card is hidden unless it is unselected, has an arms row and
            // matches the type.
            _currentSortType = type;
            foreach (var item in _cardDic)
            {
                if (_currentSortType == ArmsType.All)
                {
                    if (!item.Value.GetSelect())
                    {
                        item.Value.gameObject.SetActive(true);
                    }

                    continue;
                }

                var armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(item.Value.Ph.ArmsId);
                if (armsData != null && !item.Value.GetSelect() && _currentSortType == (ArmsType) armsData.Type)
                {
                    item.Value.gameObject.SetActive(true);
                }
                else
                {
                    item.Value.gameObject.SetActive(false);
                }
            }
        }

        private void OnViewClick()
        {
            // View posts true and swaps in the NoView button; OnNoViewClick does the reverse.
            _isHeroShow = false;
            ViewBtn.gameObject.SetActive(false);
            NoViewBtn.gameObject.SetActive(true);
            Utility.SafePostEvent(ShowHeroOrNot, true);
        }

        private void OnNoViewClick()
        {
            _isHeroShow = true;
            ViewBtn.gameObject.SetActive(true);
            NoViewBtn.gameObject.SetActive(false);
            Utility.SafePostEvent(ShowHeroOrNot, false);
        }

        private void OnFormationButtonClick()
        {
            // View has no case, so the button does nothing in that mode.
            switch (PlayerModel.PlayerData.BattleFormationType)
            {
                case FormationType.Attack:
                    OnFight();
                    break;
                case FormationType.Defend:
                case FormationType.Setting:
                    OnSave();
                    break;
            }
        }

        /// <summary>
        /// Chooses the march action from the selected tile. No point data gives ResourceField, a
        /// user base gives Player, a monster gives Monster, any of the four resource kinds gives
        /// Collect, and anything else gives Nouse. The layout is then saved locally as type 1 under
        /// the current preset index, the march request is sent, and the window leaves through
        /// OnBackClick.
        /// </summary>
        private void OnFight()
        {
            var tileCoord = NoObjSingleton<WorldMapData>.Instance.SelectedCoord;
            MarchAction type;
            var tilePointData = NoObjSingleton<ViewportData>.Instance.GetPoint(tileCoord);
            if (tilePointData == null)
            {
                type = MarchAction.ResourceField;
            }
            else if (tilePointData.BasePointData.Type == WorldPointType.PointtypeUser)
            {
                type = MarchAction.Player;
            }
            else if (tilePointData.Type == WorldPointType.PointtypeMonster)
            {
                type = MarchAction.Monster;
            }
            else if (tilePointData.Type == WorldPointType.PointtypeResourceCan
                     || tilePointData.Type == WorldPointType.PointtypeResourceOil
                     || tilePointData.Type == WorldPointType.PointtypeResourceSteel
                     || tilePointData.Type == WorldPointType.PointtypeResourceTombarthite)
            {
                type = MarchAction.Collect;
            }
            else
            {
                type = MarchAction.Nouse;
            }

            var list = FormationSceneMain.Instance.GetListData();
            int index = _curretSelectFormation == null ? 0 : _curretSelectFormation.Index;
            RectInfoList rectInfolist = new RectInfoList();
            foreach (var item in list)
            {
                rectInfolist.RectInfos.Add(item);
            }
            // Type 1 — the same type the dropdown presets load with.
            PlayerModel.PlayerData.SaveFormation(index, 1, rectInfolist.RectInfos);
            RequestNetManager.StartMarch(tileCoord.ToProto(), type, index, list);
            OnBackClick();
        }

        /// <summary>
        /// Writes type 2 for Defend and 1 otherwise, under the current preset index or 0. The
        /// layout is stored locally and sent to the server as NotifyFormationChange.
        /// </summary>
        private void OnSave()
        {
            RectInfoList rectInfolist = new RectInfoList();
            rectInfolist.Type = PlayerModel.PlayerData.BattleFormationType == FormationType.Defend ? 2 : 1;
            if (_curretSelectFormation == null)
            {
                rectInfolist.Index = 0;
            }
            else
            {
                rectInfolist.Index = _curretSelectFormation.Index;
            }

            var list = FormationSceneMain.Instance.GetListData();
            foreach (var item in list)
            {
                rectInfolist.RectInfos.Add(item);
            }

            PlayerModel.PlayerData.SaveFormation(rectInfolist.Index, rectInfolist.Type, rectInfolist.RectInfos);

            NotifyFormationChange req = new NotifyFormationChange();
            req.RectInfoList = rectInfolist;
            // The saved list becomes the new baseline before UpdateFormationButton, so
            // CheckFormationChange returns false and the save button goes inactive until the next
            // edit.
            _curretSelectFormation = rectInfolist;
            UpdateFormationButton();
            NoObjSingleton<Assets.CustomAssets.Scripts.Foundation.Common.PomeloClient>.Instance.Notify(CmdWrapper.Types.CmdType
                .NotifyFormationChange, req);
        }


        /// <summary>
        /// oldid is the hero leaving a slot and newid the hero entering it. The old card is
        /// deselected and shown again if it passes the filter. For the new card: if oldid was also
        /// a card (a swap), it is selected with no limit check, because the count stays the same.
        /// If it is already selected (a move inside the formation), it is only hidden. Otherwise it
        /// comes from the list and is checked against the limit.
        /// </summary>
        private void RectIdChange(long oldid, long newid)
        {
            if (_members.Contains(oldid))
            {
                _members.Remove(oldid);
            }

            if (!_members.Contains(newid))
            {
                _members.Add(newid);
            }

            if (_cardDic.ContainsKey(oldid))
            {
                _cardDic[oldid].SetSelect(false);
                if (_currentSortType == ArmsType.All)
                {
                    _cardDic[oldid].gameObject.SetActive(true);
                }
                else
                {
                    var armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_cardDic[oldid].Ph.ArmsId);
                    if (armsData.Type == (int) _currentSortType)
                    {
                        _cardDic[oldid].gameObject.SetActive(true);
                    }
                }
            }

            if (_cardDic.ContainsKey(newid))
            {
                // 原格子移动
                if (_cardDic.ContainsKey(oldid))
                {
                    _cardDic[newid].SetSelect(true);
                    _cardDic[newid].gameObject.SetActive(false);
                }
                else if (_cardDic[newid].GetSelect())
                {
                    _cardDic[newid].gameObject.SetActive(false);
                }
                else
                {
                    // Example: limit 3 with 3 selected, so a fourth hero dropped in posts
                    // ResetHero and its card stays unselected.
                    if (GetSelectHeroCount() >= _heroMaxCount)
                    {
                        Utility.SafePostEvent(ResetHero, newid);
                    }
                    else
                    {
                        _cardDic[newid].SetSelect(true);
                        _cardDic[newid].gameObject.SetActive(false);
                    }
                }
            }

            UpdateHeroCountUi();
            UpdateStrengthCountUi();
            // Count, strength and button state are refreshed after every slot change, including a
            // refused one.
            UpdateFormationButton();
        }

        /// <summary>
        /// The dropdown index is used directly as the preset index, with type 1.
        /// </summary>
        public void OnFormationSettingsClick(int formationIndex)
        {
            OnFormationChange(formationIndex, 1);
        }

        /// <summary>
        /// Loads the stored preset, makes it the comparison baseline, and posts it so the scene
        /// lays it out.
        /// </summary>
        public void OnFormationChange(int index, int type)
        {
            var formation = PlayerModel.PlayerData.GetFormationByIdAndType(index, type);
            _curretSelectFormation = formation;
            Utility.SafePostEvent(FillServerData, formation);
            UpdateFormationButton();
        }

        protected void LayoutFormationSettings()
        {
            // The preset count is the building effect value, or setting row 1 when that value is
            // 0. One localized option is added per preset, with keys suffixed 1 to count; a count
            // of 3 gives three options.
            var defaultCount =
                GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).Configurationofformation;
            var curCount = BuildingManager.GetBuildingEffectValue(PlayerModel.PlayerData,
                BuildingBuffType.FormationSlotCount, 208);
            var allCount = curCount == 0 ? defaultCount : curCount;
            DropdownList.options.Clear();
            for (int i = 1; allCount >= i; ++i)
            {
                var content = LangUtil.GetString("UI_Embattle_Text_Default" + i);
                DropdownList.options.Add(new Dropdown.OptionData(content));
            }
        }
        
        protected void OnAutoFormationClick()
        {
            // Ignored while a drag is in progress in the scene.
            if (FormationSceneMain.Instance.InDrag)
            {
                return;
            }

            //根据排布逻辑调排布位置
            List<ProtoHero> heros = new List<ProtoHero>();
            foreach (var item in _cardDic)
            {
                var hero = item.Value.Ph;
                // Candidates are unselected cards with a hero that has soldiers (ArmsNum > 0) and
                // an arms row.
                if (item.Value.GetSelect() || hero == null || hero.ArmsNum <= 0)
                {
                    continue;
                }

                var armsInfo = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(hero.ArmsId);
                if (armsInfo == null)
                {
                    continue;
                }
                heros.Add(item.Value.Ph);
            }
            
            // The comparison sorts in ascending order by level, then rarity, star and Sort, so
            // lower values are placed first.
            heros.Sort((h1, h2) =>
            {
                var hd1 = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(h1.TypeId);
                var hd2 = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(h2.TypeId);
                if (h1.Level != h2.Level)
                {
                    return h1.Level - h2.Level;
                }

                if (hd1.Rare != hd2.Rare)
                {
                    return hd1.Rare - hd2.Rare;
                }

                if (h1.Star != h2.Star)
                {
                    return h1.Star - h2.Star;
                }

                if (hd1.Sort != hd2.Sort)
                {
                    return hd1.Sort - hd2.Sort;
                }

                return 0;
            });
            
            foreach (var hero in heros)
            {
                //当设置的格子满了终止本次自动排位
                if (_heroMaxCount <= GetSelectHeroCount())
                {
                    return;
                }
                var armsInfo = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(hero.ArmsId);
                var type = (ArmsType)armsInfo.Type;
                var prerow = PreferRow[type];
                var preline = PreferLine[type];
                bool ok = false;
                foreach (var row in prerow)
                {
                    foreach (var line in preline)
                    {
                        int index = BattleLogic.Model.Formation.VectorToPosition(row, line);
                        if (FormationSceneMain.Instance.AddHeroInRect(hero, index))
                        {
                            ok = true;
                            break;
                        }
                    }

                    if (ok)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Rows tried per arms type, in order; planes only ever go to row 0.
        /// </summary>
        private static readonly Dictionary<ArmsType, int[]> PreferRow = new Dictionary<ArmsType, int[]>()
        {
            {ArmsType.Tank, new[] {4, 3, 2, 1}},
            {ArmsType.Soldier, new[] {3, 2, 4, 1}},
            {ArmsType.Machine, new[] {2, 1, 3, 4}},
            {ArmsType.Plane, new[] {0}}
        };
        
        /// <summary>
        /// Lines tried from the centre outward, the same order for every type.
        /// </summary>
        private static readonly Dictionary<ArmsType, int[]> PreferLine = new Dictionary<ArmsType, int[]>()
        {
            {ArmsType.Tank, new[] {2, 1, 3, 0, 4}},
            {ArmsType.Soldier, new[] {2, 1, 3, 0, 4}},
            {ArmsType.Machine, new[] {2, 1, 3, 0, 4}},
            {ArmsType.Plane, new[] {2, 1, 3, 0, 4}}
        };
        
        protected void OnAutoFillClick()
        {
            if (FormationSceneMain.Instance.InDrag)
            {
                return;
            }

            // Each selected hero for which SaveSoldierForFull returns true gets its card reloaded
            // from player data. The scene rects and the button are refreshed once after the loop,
            // and only if something changed.
            bool needUpdate = false;
            foreach (var item in _cardDic)
            {
                var hero = item.Value.Ph;
                if (item.Value.GetSelect() && hero != null && PlayerNetManager.SaveSoldierForFull(hero))
                {
                    item.Value.SetData(PlayerModel.PlayerData.GetHeroDataByKeyId(hero.KeyId));
                    needUpdate = true;
                }
            }

            if (needUpdate)
            {
                FormationSceneMain.Instance.RefreshRectInfo(_isDefend);
                UpdateFormationButton();
            }
        }

        /// <summary>
        /// Runs on each enable once cards exist. Cards are updated only for heroes still in the
        /// battle-ready list. Other cards keep their old data, and heroes added since Start get no
        /// card.
        /// </summary>
        private void RefreshHeroCard()
        {
            if (_cardDic.Count <= 0)
            {
                return;
            }

            var data = PlayerModel.PlayerData.GetCanBattleHero(_isDefend);
            foreach (var pair in _cardDic)
            {
                var heroInfo = data.Find(item => item.KeyId == pair.Value.Ph.KeyId);
                if (heroInfo != null)
                {
                    pair.Value.SetData(heroInfo);
                }
            }

            FormationSceneMain.Instance.RefreshRectInfo(_isDefend);
            UpdateFormationButton();
        }

        protected override void Refresh(object data)
        {
        }
    }
}
