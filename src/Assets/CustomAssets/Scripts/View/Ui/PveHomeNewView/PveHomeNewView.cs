/*
 * Drives the main home overlay shown over both the city and the world map. It switches which
 * buttons and panels are visible by scene, mirrors mail, task, item and march counts into badges,
 * and opens other windows or loads scenes from its buttons. Event subscriptions are made in
 * OnEnable and removed in OnDisable, while button listeners are added once in Start. Work that
 * needs player data waits in coroutines that poll PlayerModel.IsPlayerDataReady every frame, and
 * Update does nothing until it is true. Most navigation clicks go through SecondEvent, and unlock
 * tips are collected in batches and shown by Update once no window or popup is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.Foundation.StateMachine;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using CustomAssets.Scripts.Foundation.VersionBranch;
using Assets.CustomAssets.Scripts.Model.Building;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using CustomAssets.Scripts.Model.Mail;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Ui.Activity;
using Assets.CustomAssets.Scripts.View.Ui.Mail;
using Assets.CustomAssets.Scripts.View.Ui.World;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.World;
using CustomAssets.Scripts.View.Components;
using Com.Albetro.Cod.Protocol;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.PveHomeNewView
{
    public class PveHomeNewView : Window<global::CustomAssets.Scripts.ModelView.Ui.PveHomeNewModelView.PveHomeNewModelView>
    {
        /// <summary>
        /// Animator driven through two bool parameters: "InCity" selects the city or world layout,
        /// and "Packup" collapses or expands the bars.
        /// </summary>
        [SerializeField]
        protected Animator Ani;

        [SerializeField]
        protected GameObject WorldSearchObj;

        [SerializeField]
        protected Button CoordSearchBtn;

        [SerializeField]
        protected Button PerfrenceBtn;

        [SerializeField]
        protected Text CoordX;

        [SerializeField]
        protected Text CoordY;

        [SerializeField]
        protected Button MissionBtn;

        [SerializeField]
        protected Button QueueBtn;

        [SerializeField]
        protected Button BuildListBtn;

        [SerializeField]
        protected Button VipBtn;
		
		[SerializeField]
		protected Button ShopBtn;

        [SerializeField]
        protected Button WorldChangeCityBtn;

        [SerializeField]
        protected Button CityChangeWorldBtn;

        [SerializeField]
        protected Button BuildBtn;

        [SerializeField]
        protected Button AllianceBtn;

        [SerializeField]
        protected Button MailBtn;

        [SerializeField]
        protected Button FormationBtn;

        [SerializeField]
        protected Button BackpackBtn;

        [SerializeField]
        protected Button HeroBtn;

        [SerializeField]
        protected Button ShowBarAndDisBarSwitchBtn;

        [SerializeField]
        protected Transform ActivityRoot;

        [SerializeField]
        protected Button ActiveDailyLoginBtn;

        [SerializeField]
        protected Button ActiveFirstChargeBtn;

        /// <summary>
        /// Not serialized; it stays null until OnOpenActivity builds a gift money entrance and
        /// takes the first Button found under it.
        /// </summary>
        protected Button ActiveGiftMoneyBtn;

        [SerializeField]
        protected Button Mapbtn;

        [SerializeField]
        protected MarchQueue MarchQueueCell;

        [SerializeField]
        protected Transform MarchContent;

        [SerializeField]
        protected Button SearchBtn;

        [SerializeField]
        protected Text MarchNumText;

        [SerializeField]
        protected Transform MarchQueueContent;

        [SerializeField]
        protected Button HeaderBtn;

        [SerializeField]
        protected GameObject MarchCountFlag;

        [SerializeField]
        protected GameObject MailUnReadFlag;

        [SerializeField]
        protected Text MailUnReadNumText;

        [SerializeField]
        protected GameObject TaskUnreceiveFlag;

        [SerializeField]
        protected Text TaskUnreceiveText;

        [SerializeField]
        protected GameObject ItemUnreceiveFlag;

        [SerializeField]
        protected Text ItemUnreceiveText;

        [SerializeField]
        protected Button OptionBtn;

        [SerializeField]
        protected GameObject EmenyAttackWarning;

        [SerializeField]
        protected MailTipView MailTip;

        [SerializeField]
        protected GameObject UnlockTipRoot;

        [SerializeField]
        protected GameObject UnlockTipCell;

        [SerializeField]
        protected Button TotalArmyBtn;

        [SerializeField]
        protected Button TotalArmyBgBtn;

        [SerializeField]
        protected GameObject TotalArmyListObj;

        /// <summary>
        /// Seconds that TimeEvent waits before running the action queued by SecondEvent; with the
        /// default 0.4, clicks within that window after the first are ignored.
        /// </summary>
        [SerializeField]
        protected float Delaytime = 0.4f;

        /// <summary>
        /// Last known layout, reapplied to the animator in OnEnable so a re-enabled view shows the
        /// matching city or world state.
        /// </summary>
        private bool _incity = true;

        /// <summary>
        /// Non-null while a delayed action is pending; SecondEvent uses it to refuse a second
        /// action until TimeEvent clears it.
        /// </summary>
        private Coroutine _cor;
        /// <summary>
        /// The action TimeEvent runs when its wait ends; it is replaced only when no action is
        /// pending.
        /// </summary>
        private Action _act;
        /// <summary>
        /// Pending unlock tips; UnlockTipAction adds to it and UpdateUnlockTips empties it after
        /// scheduling them for display.
        /// </summary>
        private List<UnlockTipInfo> _unlockTipInfos;
        /// <summary>
        /// Live march rows keyed by march id, so RefreshMarchQueue can update a row in place
        /// instead of rebuilding the whole list.
        /// </summary>
        private Dictionary<long, MarchQueue> _marchQueueMap;

        public PveHomeNewView()
        {
        }

        /// <summary>
        /// Lets other code set the animator's city flag directly; unlike the scene handlers, it
        /// leaves _incity unchanged.
        /// </summary>
        public void SetPveNewHomeAnimatorOpen(bool flag)
        {
            Ani.SetBool("InCity",flag);
        }

        protected override void Awake()
        {
            base.Awake();
            // Created in Awake so the map exists before any Refresh or scene change calls
            // RefreshMarchQueue.
            _marchQueueMap = new Dictionary<long, MarchQueue>();
        }

        protected void OnEnable()
        {
            SceneStateChangeAction.LoadSceneCompleteEvent += OnSceneChange;

            WorldMapView.OnWorldPointMove += ChangeCoordText;

            EventHelper.OnOpenActivity += OnOpenActivity;

            // The march list starts hidden each time the view is enabled; OnSceneChange or the
            // queue button shows it again.
            MarchContent.gameObject.SetActive(false);
            MailManager.OnMailChanged += OnMailChange;
            MailManager.OnMailDelete += MailChange;

            TaskManager.OnTaskChanged += OnTaskChange;

            EventHelper.ItemNewGet += OnItemNewGet;

            EventHelper.OpenMailTipAction += OpenMailTipAction;

            EventHelper.UnlockTipAction += UnlockTipAction;

            Ani.SetBool("InCity", _incity);

            // Badge counts need PlayerData, so they are filled once the data is ready and not
            // here.
            StartCoroutine(DelayProcessPlayerDataCoroutine());
        }

        protected void OnDisable()
        {
            // Hides any open mail tip so it does not reappear stale the next time the view is
            // enabled.
            MailTip.gameObject.SetActive(false);

            SceneStateChangeAction.LoadSceneCompleteEvent -= OnSceneChange;

            WorldMapView.OnWorldPointMove -= ChangeCoordText;

            EventHelper.OnOpenActivity -= OnOpenActivity;

            MailManager.OnMailChanged -= OnMailChange;
            MailManager.OnMailDelete -= MailChange;

            TaskManager.OnTaskChanged -= OnTaskChange;

            EventHelper.ItemNewGet -= OnItemNewGet;

            EventHelper.OpenMailTipAction -= OpenMailTipAction;

            EventHelper.UnlockTipAction -= UnlockTipAction;
        }

        protected void Start()
        {
            // Reuses the city-to-world click handler as a listener, so this event runs the same
            // availability check, delayed scene load and sound as a button press.
            WorldMapData.LoadSceneCompleteEventCommon += OnCityChangeWorldClick;
            WorldChangeCityBtn.onClick.AddListener(OnWorldChangeToCityClick);
            CityChangeWorldBtn.onClick.AddListener(OnCityChangeWorldClick);
            CoordSearchBtn.onClick.AddListener(OnCoordSearchClick);
            PerfrenceBtn.onClick.AddListener(OnPreferenceClick);

            BuildBtn.onClick.AddListener(OnBuildClick);
            AllianceBtn.onClick.AddListener(OnAllianceClick);
            MailBtn.onClick.AddListener(OnMailClick);
            FormationBtn.onClick.AddListener(OnFormationClick);
            BackpackBtn.onClick.AddListener(OnBackClick);
            HeroBtn.onClick.AddListener(OnHeroClick);

            ShowBarAndDisBarSwitchBtn.onClick.AddListener(OnShowOrDisClick);

            ActiveDailyLoginBtn.onClick.AddListener(OnActiveDailyLoginClick);
            ActiveFirstChargeBtn.onClick.AddListener(OnActiveFirstChargeClick);

            QueueBtn.onClick.AddListener(OnQueueBtnClick);

            SearchBtn.onClick.AddListener(OnSearchClick);
            Mapbtn.onClick.AddListener(OnMapClick);

            OptionBtn.onClick.AddListener(OnOptionClick);

            TotalArmyBtn.onClick.AddListener(OnTotalArmyBtnClick);
            // The list's background button uses the same toggle, so tapping outside the army list
            // closes it again.
            TotalArmyBgBtn.onClick.AddListener(OnTotalArmyBtnClick);

            StartCoroutine(DelayInitCoordTextCoroutine());
        }

        protected void Update()
        {
            // Both per-frame checks read PlayerData, so they are skipped until the data has
            // loaded.
            if (!PlayerModel.IsPlayerDataReady)
                return;
            UpdateEnemyAttackStatus();
            UpdateUnlockTips();
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            // When data is not ready, the refresh is retried by a coroutine; each early call
            // starts its own coroutine, so every such call refreshes once the data arrives.
            if (!PlayerModel.IsPlayerDataReady)
            {
                StartCoroutine(DelayRefreshCoroutine());
                return;
            }

            RefreshMarchQueue();

            // Reapplies the layout for the scene that is currently loaded, so a refresh also fixes
            // button visibility.
            OnSceneChange(SceneLoadManager.Instance.CurrentSceneName);
        }

        /// <summary>
        /// Waits for player data, then fills the mail and task badges and asks PlayerData to report
        /// new items, which reaches OnItemNewGet through the ItemNewGet event.
        /// </summary>
        private IEnumerator DelayProcessPlayerDataCoroutine()
        {
            while (!PlayerModel.IsPlayerDataReady)
                yield return null;
            OnMailChange(null);
            OnTaskChange();
            PlayerModel.PlayerData.UpdateNewGet();
        }

        private IEnumerator DelayInitCoordTextCoroutine()
        {
            while (!PlayerModel.IsPlayerDataReady)
                yield return null;
            InitCoordText();
        }

        private IEnumerator DelayRefreshCoroutine()
        {
            while (!PlayerModel.IsPlayerDataReady)
                yield return null;
            Refresh();
        }

        /// <summary>
        /// Only the two named scenes change the layout; any other scene name leaves every panel as
        /// it was.
        /// </summary>
        private void OnSceneChange(string sceneName)
        {
            switch (sceneName)
            {
                case "WorldMapScene":
                    Ani.SetBool("InCity", false);
                    _incity = false;

                    ModelView.CurrentType = global::CustomAssets.Scripts.ModelView.Ui.PveHomeNewModelView.WorldType.InWorld;
                    BuildBtn.transform.parent.gameObject.SetActive(false);
                    WorldSearchObj.SetActive(true);
                    WorldChangeCityBtn.transform.parent.gameObject.SetActive(true);
                    CityChangeWorldBtn.transform.parent.gameObject.SetActive(false);

                    Mapbtn.transform.parent.gameObject.SetActive(true);
                    SearchBtn.transform.parent.gameObject.SetActive(true);

                    BuildListBtn.transform.parent.gameObject.SetActive(false);
                    VipBtn.transform.parent.gameObject.SetActive(false);

                    QueueBtn.transform.parent.gameObject.SetActive(true);
                    // The march list is shown only when the player has at least one march, then
                    // its rows are brought up to date.
                    MarchContent.gameObject.SetActive(MarchSyncManager.GetMyMarchInfos(PlayerModel.PlayerData).Count > 0);
                    RefreshMarchQueue();
                    break;
                case "CityScene":
                    Ani.SetBool("InCity", true);
                    _incity = true;

                    // Tells the model view which side the player is on, in step with the animator
                    // flag and _incity.
                    ModelView.CurrentType = global::CustomAssets.Scripts.ModelView.Ui.PveHomeNewModelView.WorldType.InCity;
                    BuildBtn.transform.parent.gameObject.SetActive(true);
                    WorldSearchObj.SetActive(false);
                    WorldChangeCityBtn.transform.parent.gameObject.SetActive(false);
                    CityChangeWorldBtn.transform.parent.gameObject.SetActive(true);

                    Mapbtn.transform.parent.gameObject.SetActive(false);
                    SearchBtn.transform.parent.gameObject.SetActive(false);

                    BuildListBtn.transform.parent.gameObject.SetActive(true);
                    VipBtn.transform.parent.gameObject.SetActive(true);

                    QueueBtn.transform.parent.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Adapter that matches the mail-changed event signature; the mail itself is ignored and
        /// the unread count is read again.
        /// </summary>
        private void OnMailChange(ProtoMailInfo mail)
        {
            MailChange();
        }

        private void MailChange()
        {
            // The badge shows only for a count above zero, but the text is written in every case,
            // so zero is set while hidden.
            int num = NoObjSingleton<MailManager>.Instance.GetUnReadNum();
            MailUnReadFlag.SetActive(num > 0);
            MailUnReadNumText.text = num.ToString();
        }

        private void OnTaskChange()
        {
            // Same pattern as the mail badge: hidden at zero, text always updated.
            int num = TaskManager.GetUnreceivedTaskNum(PlayerModel.PlayerData);
            TaskUnreceiveFlag.SetActive(num > 0);
            TaskUnreceiveText.text = num.ToString();
        }

        private static void OnCoordSearchClick()
        {
            // On the IsFuture branch this and several other buttons only show the unavailable tip
            // and open nothing.
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            CODWindowManager.Instance.Open(UiViewEnum.CoordFindView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        private static void OnPreferenceClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }

            // The building menu is closed before the collection list opens so both are not shown
            // together.
            CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
            CODWindowManager.Instance.Open(UiViewEnum.CollectionListView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        private void InitCoordText()
        {
            // The tile's Z component is shown in the Y label, since map tiles use X and Z.
            var xy = PlayerModel.PlayerData.Coord;
            CoordX.text = xy.X.ToString();
            CoordY.text = xy.Z.ToString();
        }

        /// <summary>
        /// Clamps the camera's tile to the map bounds before showing it; for example with a max
        /// width of 1200, an X of 1250 is shown as 1200, and an X below the minimum is shown as the
        /// minimum.
        /// </summary>
        private void ChangeCoordText(TilePoint coord)
        {
            var rangeLimitX = NoObjSingleton<WorldMapData>.Instance.WorldMapMaxWidth;
            var rangeLimitZ = NoObjSingleton<WorldMapData>.Instance.WorldMapMaxHeight;
            var rangeMinLimitX = NoObjSingleton<WorldMapData>.Instance.WorldMapMinX;
            var rangeMinLimitz = NoObjSingleton<WorldMapData>.Instance.WorldMapMinY;
            if (coord.X >= rangeLimitX)
                coord.X = rangeLimitX;
            if (coord.X <= rangeMinLimitX)
                coord.X = rangeMinLimitX;
            if (coord.Z >= rangeLimitZ)
                coord.Z = rangeLimitZ;
            if (coord.Z <= rangeMinLimitz)
                coord.Z = rangeMinLimitz;
            CoordX.text = coord.X.ToString();
            CoordY.text = coord.Z.ToString();
        }

        private void OnOptionClick()
        {
            CODWindowManager.Instance.Open(UiViewEnum.SettingView, null, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private static void OnMapClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            // Passes the player's own coordinate so the small map opens centred on it.
            CODWindowManager.Instance.Open(UiViewEnum.SmallMapView,PlayerModel.PlayerData.Coord, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        private void OnQueueBtnClick()
        {
            // Toggles the march list by flipping its own active flag.
            MarchContent.gameObject.SetActive(!MarchContent.gameObject.activeSelf);
        }

        private static void OnSearchClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }

            CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
            // WorldSearchView.LastOpenTab is passed as the open argument, so the search view
            // reopens on the tab used last.
            CODWindowManager.Instance.Open(UiViewEnum.WorldSearchView, WorldSearchView.LastOpenTab, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        private void OnActiveDailyLoginClick()
        {
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
        }

        private void OnActiveFirstChargeClick()
        {
            MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
        }

        private void OnClickGiftMoney()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            // The gift money window opens through the same delay gate as the other navigation
            // buttons.
            SecondEvent(OnActiveGiftMoney);
        }

        private static void OnActiveGiftMoney()
        {
            CODWindowManager.Instance.Open(UiViewEnum.ActivityGiftMoneyView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
        }

        private void OnBuildClick()
        {
            SecondEvent(OnBuildEvent);
        }

        private static void OnBuildEvent()
        {
            // Opens the building list with 0 as its argument.
            CODWindowManager.Instance.Open(UiViewEnum.BuildingListView, 0, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void OnAllianceClick()
        {
            SecondEvent(OnAllianceEvent);
        }

        private static void OnAllianceEvent()
        {
            // The alliance button opens TaskView, not an alliance window.
            CODWindowManager.Instance.Open(UiViewEnum.TaskView, null, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void OnMailClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            SecondEvent(OnMailEvent);
        }

        private void OnTotalArmyBtnClick()
        {
            TotalArmyListObj.SetActive(!TotalArmyListObj.activeSelf);
        }

        private static void OnMailEvent()
        {
            CODWindowManager.Instance.Open(UiViewEnum.MailListView, null, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void OnFormationClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            SecondEvent(OnFormationEvent);
        }

        private static void OnFormationEvent()
        {
            // Every window is closed and the formation mode set to Setting before the formation
            // scene loads, so the scene reads the mode as setup rather than battle.
            CODWindowManager.Instance.CloseAll();
            PlayerModel.PlayerData.BattleFormationType = FormationType.Setting;
            SceneLoadManager.Instance.LoadScene(SceneStateEnum.PvpFormationEnter);
        }

        private void OnBackClick()
        {
            SecondEvent(OnBackEvent);
        }

        private static void OnBackEvent()
        {
            CODWindowManager.Instance.Open(UiViewEnum.BackPackView, null, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void OnHeroClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
                return;
            }
            SecondEvent(OnHeroEvent);
        }

        private static void OnHeroEvent()
        {
            // Jumps to the hero scene with an empty string, -1 and false as the remaining
            // arguments.
            JumpManager.Instance.Jump(JumpType.HeroScene, string.Empty, -1, false);
        }

        private void OnShowOrDisClick()
        {
            OnShowOrDisEvent();
        }

        private void OnShowOrDisEvent()
        {
            // Flips the "Packup" parameter by reading its current value from the animator, so no
            // separate field tracks the collapsed state.
            Ani.SetBool("Packup", !Ani.GetBool("Packup"));
        }

        private void OnCityChangeWorldClick()
        {
            if (VersionBranch.IsFuture)
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
            }
            else
            {
                SecondEvent(OnCityChangeWorldEvent);
            }
            // The sound plays in both branches, including when the unavailable tip is shown
            // instead of a scene change.
            SoundManager.PlayAudioEffect(AudioNameEnum.City_Default_EnterWorldOrCity.ToString());
        }

        private void OnCityChangeWorldEvent()
        {
            // The animator and _incity are switched before the load starts; OnSceneChange sets
            // them again once the world scene completes.
            Ani.SetBool("InCity", false);
            _incity = false;
            SceneLoadManager.Instance.LoadScene(SceneStateEnum.WorldMapEnter);
        }

        private void OnWorldChangeToCityClick()
        {
            SecondEvent(OnWorldChangeToCityEvent);
            SoundManager.PlayAudioEffect(AudioNameEnum.City_Default_EnterWorldOrCity.ToString());
        }

        private void OnWorldChangeToCityEvent()
        {
            Ani.SetBool("InCity", true);
            _incity = true;
            // The city owner is set to the player before the city scene loads, so the loaded city
            // is the player's own.
            NoObjSingleton<CityModel>.Instance.SetCityOwner(PlayerModel.PlayerData.Id);
            SceneLoadManager.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
        }

        /// <summary>
        /// Debounce gate: only one action can be pending. A click while _cor is set is dropped, not
        /// queued, so a double tap runs the action once after Delaytime.
        /// </summary>
        private void SecondEvent(Action act)
        {
            if (_cor != null)
                return;
            _act = act;
            // Started through Utility.UtilityStartCoroutine instead of this component's
            // StartCoroutine.
            _cor = Utility.UtilityStartCoroutine(TimeEvent());
        }

        private void RefreshMarchQueue()
        {
            var allMarch = MarchSyncManager.GetMyMarchInfos(PlayerModel.PlayerData);

            // Keys of marches no longer reported are copied to a list first, because removing
            // entries while enumerating the dictionary would throw.
            var expireKeyList = _marchQueueMap.Where(o => !allMarch.ContainsKey(o.Key)).Select(o => o.Key).ToList();
            foreach (var key in expireKeyList)
            {
                var marchQueue = _marchQueueMap[key];
                _marchQueueMap.Remove(key);
                Destroy(marchQueue.gameObject);
            }

            foreach (var marchInfo in allMarch.Values)
            {
                if (_marchQueueMap.ContainsKey(marchInfo.MarchId))
                {
                    var marchQueue = _marchQueueMap[marchInfo.MarchId];
                    marchQueue.SetMarchInfo(marchInfo);
                }
                else
                {
                    // A new row is cloned from MarchQueueCell as the last child of the content, so
                    // new marches appear at the end of the list.
                    var marchQueue = MarchQueueCell.AddChildAsLastSibling(MarchQueueContent);
                    marchQueue.SetMarchInfo(marchInfo);
                    _marchQueueMap[marchInfo.MarchId] = marchQueue;
                }
            }

            int maxQueue = MarchSyncManager.GetMaxQueueNumber();
            int marchCount = allMarch.Count;
            // Free queue slots, clamped at zero; for example a maximum of 5 with 2 marches gives 3
            // and shows the flag, while 6 marches would give -1, clamped to 0, and hide it.
            int leftNum = maxQueue - marchCount;
            leftNum = Math.Max(leftNum, 0);
            MarchCountFlag.SetActive(leftNum > 0);

            // Both numbers are wrapped in white color tags before being placed into the localized
            // queue text.
            MarchNumText.text = LangUtil.GetString("IDS_World_Troop_Queue", string.Format("<color=#ffffff>{0}</color>", marchCount), string.Format("<color=#ffffff>{0}</color>", leftNum));
        }

        private IEnumerator TimeEvent()
        {
            yield return new WaitForSeconds(Delaytime);
            _act();
            // Cleared only after the action has run, which is what re-opens the SecondEvent gate.
            _cor = null;
        }

        private void OnOpenActivity(int activityId)
        {
            // Only activity id 1 has an entrance; any other id is ignored. Each event with id 1
            // adds another entrance under ActivityRoot and rebinds ActiveGiftMoneyBtn to the
            // newest one.
            if (activityId == 1)
            {
                var giftMoneyEntranceItem = Instantiate<GiftMoneyEntranceItem>(Resources.Load<GiftMoneyEntranceItem>("Ui/Active/GiftMoneyEntrance"));
                // Scale and position are reset after reparenting so the entrance sits at the
                // root's origin at normal size.
                giftMoneyEntranceItem.transform.parent = ActivityRoot.transform;
                giftMoneyEntranceItem.transform.localScale = Vector3.one;
                giftMoneyEntranceItem.transform.localPosition = Vector3.zero;
                ActiveGiftMoneyBtn = giftMoneyEntranceItem.gameObject.GetComponentInChildren<Button>();
                if (ActiveGiftMoneyBtn != null)
                {
                    ActiveGiftMoneyBtn.onClick.AddListener(OnClickGiftMoney);
                }
            }
        }

        private void OnItemNewGet(int num)
        {
            if (ItemUnreceiveFlag != null)
            {
                ItemUnreceiveFlag.gameObject.SetActive(num > 0);
            }
            if (ItemUnreceiveText != null)
            {
                // Counts above 99 get a plus sign after the number, so 150 shows as "150+", while
                // 99 and below show as plain numbers.
                ItemUnreceiveText.text = num > 99 ? string.Format("{0}+", num) : num.ToString();
            }
        }

        private void OpenMailTipAction(ProtoMailInfo mailInfo)
        {
            // The tip object is activated before SetData so the tip view is active when it
            // receives the mail.
            MailTip.gameObject.SetActive(true);
            MailTip.SetData(mailInfo);
        }

        /// <summary>
        /// The first batch is kept as the given list itself; later batches are appended to it until
        /// UpdateUnlockTips consumes them.
        /// </summary>
        private void UnlockTipAction(List<UnlockTipInfo> unlockTipInfos)
        {
            if (_unlockTipInfos == null)
            {
                _unlockTipInfos = unlockTipInfos;
            }
            else
            {
                foreach (var unlockTipInfo in unlockTipInfos)
                {
                    _unlockTipInfos.Add(unlockTipInfo);
                }
            }
            // The whole pending list is reversed and then sorted by tip type, highest type first.
            _unlockTipInfos.Reverse();
            _unlockTipInfos.Sort(SortUnlockTips);
        }

        /// <summary>
        /// Comparison that orders by UnlockTipType descending: a higher type returns -1 and comes
        /// first, and equal types compare as 0.
        /// </summary>
        private int SortUnlockTips(UnlockTipInfo a, UnlockTipInfo b)
        {
            if (a.UnlockTipType < b.UnlockTipType)
                return 1;
            if (a.UnlockTipType > b.UnlockTipType)
                return -1;
            return 0;
        }

        private void UpdateUnlockTips()
        {
            // Tips are shown only when no window and no popup are open, so they wait in the list
            // until the screen is clear.
            if (_unlockTipInfos != null && _unlockTipInfos.Count > 0 && CODWindowManager.Instance.GetCurrentScreen() == null && CODWindowManager.Instance.GetPopupScreen() == null)
            {
                if (_unlockTipInfos.Count > 1)
                {
                    for (var i = 0; i < _unlockTipInfos.Count; i ++)
                    {
                        var unlockTip = _unlockTipInfos[i];
                        var positionYDelta = 0;
                        // Fewer than five tips are staggered bottom to top: with 3 tips, indexes
                        // 0, 1 and 2 get offsets 260, 130 and 0.
                        if (_unlockTipInfos.Count < 5)
                        {
                            positionYDelta = (_unlockTipInfos.Count - i - 1) * 130;
                        }
                        else
                        {
                            // Five or more tips cycle through three rows: indexes 0, 1, 2, 3 get
                            // 390, 260, 130, 390, so every tip moves up by at least 130.
                            positionYDelta = 390 - i % 3 * 130;
                        }
                        // Each tip appears i seconds after the first, so a batch of three shows at
                        // 0, 1 and 2 seconds.
                        StartCoroutine(ShowOneUnlockTip(unlockTip, 1.0f * i, positionYDelta));
                    }
                }
                else
                {
                    // A single tip is shown at once, with no delay or slide.
                    ShowOneUnlockTip(_unlockTipInfos[0]);
                }
                // Cleared right after scheduling, so each batch is shown once even while the
                // delayed coroutines are still running.
                _unlockTipInfos.Clear();
            }
        }

        private IEnumerator ShowOneUnlockTip(UnlockTipInfo info, float timeSecond, float positionYDelta)
        {
            yield return new WaitForSeconds(timeSecond);
            var cell = ShowOneUnlockTip(info);
            // Only tips with a positive offset slide; the last tip of a short batch, with offset
            // 0, stays where it spawned.
            if (positionYDelta > 0)
            {
                yield return new WaitForSeconds(0.5f);
                // After half a second the tip slides up by its offset at half a second per 130
                // units, so an offset of 260 takes 1.0 seconds.
                DOTween.To(() =>
                    {
                        return cell.transform.localPosition;
                    }, y =>
                    {
                        cell.transform.localPosition = y;
                    }, new Vector3(cell.transform.localPosition.x, cell.transform.localPosition.y + positionYDelta, cell.transform.localPosition.z), 0.5f * positionYDelta / 130);
            }
        }

        private GameObject ShowOneUnlockTip(UnlockTipInfo info)
        {
            // Each tip is a fresh clone of UnlockTipCell under UnlockTipRoot, placed at the root's
            // origin before any slide.
            var cell = Instantiate(UnlockTipCell, UnlockTipRoot.transform);
            cell.transform.localPosition = Vector3.zero;
            var unlockTipView = cell.GetComponent<UnlockTipView>();
            if (unlockTipView != null)
            {
                unlockTipView.SetData(info);
            }
            return cell;
        }

        private void UpdateEnemyAttackStatus()
        {
            if (PlayerModel.PlayerData.MarchInfoData == null)
                return;
            // The player counts as under attack when any march of action Player or Scout, in state
            // Battle or GoOut, has the player's id as its PassiveId.
            var isUnderAttack = PlayerModel.PlayerData.MarchInfoData.Where(marchInfo => marchInfo.Value.MarchAction == MarchAction.Player || marchInfo.Value.MarchAction == MarchAction.Scout)
                                                                        .Where(marchInfo => marchInfo.Value.MarchState == MarchState.Battle || marchInfo.Value.MarchState == MarchState.GoOut)
                                                                        .Any(marchInfo => marchInfo.Value.PassiveId == PlayerModel.PlayerData.Id);
            EmenyAttackWarning.gameObject.SetActive(isUnderAttack);
        }
    }
}
