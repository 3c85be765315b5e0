/*
 * Drives the PvP battle HUD: two troop-count bars with player names and side colours, a roster of
 * hero cells for each side, a short kill list, a timer, and pause, speed, collapse and leave
 * buttons. Refresh rebuilds everything from the model view's battle manager. After that,
 * soldier-death events shrink the bars in place, and army-death events add to the kill log and
 * rebuild the rosters through UpdateKillHero. FromHeroList and KillTargetHero on the model view
 * form that shared kill log, and both the rosters and the kill list read it. The static _isExpend
 * flag holds the roster panel's collapsed or expanded state across instances.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.PvpBattle;
using Assets.CustomAssets.Scripts.View.PvpBattle.Entities;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.View.Ui.PvpHudView;
using BattleLogic;
using BattleLogic.Model;
using UnityEngine;
using BattleLogic.Entities;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.View.UiManager;

namespace Assets.CustomAssets.Scripts.View.Ui.PvpHudView
{
    public class PvpHudView : Window<PvpHudModelView>
    {
        [SerializeField]
        protected UnityEngine.UI.Image TeamIcon;
        [SerializeField]
        protected UnityEngine.UI.Text TeamName;
        [SerializeField]
        protected UnityEngine.UI.Slider TeamBar;
        [SerializeField]
        protected UnityEngine.UI.ScrollRect MsgScroll;
        [SerializeField]
        protected UnityEngine.UI.Image TeamBarFill;
        [SerializeField]
        protected UnityEngine.UI.Image TeamHeadBg;
        [SerializeField]
        protected UnityEngine.UI.Image TeamNameBg;
        [SerializeField]
        protected UnityEngine.UI.Text TeamHpText;

        [SerializeField]
        protected UnityEngine.UI.Image EnemyIcon;
        [SerializeField]
        protected UnityEngine.UI.Text EnemyName;
        [SerializeField]
        protected UnityEngine.UI.Slider EnemyBar;
        [SerializeField]
        protected UnityEngine.UI.Text TimeTxt;
        [SerializeField]
        protected UnityEngine.UI.Image EnemyBarFill;
        [SerializeField]
        protected UnityEngine.UI.Image EnemyHeadBg;
        [SerializeField]
        protected UnityEngine.UI.Image EnemyNameBg;
        [SerializeField]
        protected UnityEngine.UI.Text EnemyHpText;

        [SerializeField]
        protected UnityEngine.UI.Button PauseBtn;
        [SerializeField]
        protected UnityEngine.UI.Button ResumeBtn;
        [SerializeField]
        protected UnityEngine.UI.Button SpeedBtn;
        [SerializeField]
        protected UnityEngine.UI.Text SpeedTxt;
        [SerializeField]
        protected UnityEngine.UI.Button OverBtn;

        [SerializeField]
        protected Transform SkillItem;

        [SerializeField]
        protected GameObject LeftBattlePrefab;
        [SerializeField]
        protected GameObject LeftContent;
        [SerializeField]
        protected GameObject RightBattlePrefab;
        [SerializeField]
        protected GameObject RightContent;
        [SerializeField]
        protected UnityEngine.UI.Button LeftButton;
        [SerializeField]
        protected UnityEngine.UI.Button RightButton;
        [SerializeField]
        protected GameObject LeftIcon;
        [SerializeField]
        protected GameObject RightIcon;
        [SerializeField]
        protected RectTransform LeftHeroList;
        [SerializeField]
        protected RectTransform RightHeroList;

        [SerializeField]
        protected GameObject HeroKillPrefab;
        [SerializeField]
        protected GameObject HeroKillContent;

        /// <summary>
        /// Tracks the 2x speed toggle. OnResumeClick forces it back to normal speed.
        /// </summary>
        private bool _isSpeed = false;
        /// <summary>
        /// When set, the speed button acts as a resume button.
        /// </summary>
        private bool _isPause = false;

        /// <summary>
        /// While forced guidance is running, the leave button's parent and the pause button are
        /// hidden. Both roster buttons share one toggle handler.
        /// </summary>
        void Start()
        {
            OverBtn.transform.parent.gameObject.SetActive(!ForceGuideManager.Instance.GetGuiding());
            PauseBtn.gameObject.SetActive(!ForceGuideManager.Instance.GetGuiding());

            PauseBtn.onClick.AddListener(OnPauseClick);
            ResumeBtn.onClick.AddListener(OnResumeClick);
            SpeedBtn.onClick.AddListener(OnSpeedClick);
            OverBtn.onClick.AddListener(OnOverClick);
            LeftButton.onClick.AddListener(OperateButton);
            RightButton.onClick.AddListener(OperateButton);
        }

        /// <summary>
        /// Sums Data.Size over the alive troops of each side and uses each total as both the
        /// maximum and the current value. The bars therefore start full at whatever strength is
        /// alive when Refresh runs. For example, red troops of 300 and 200 give 500/500, and a
        /// later OnSoliderDead(50, Red) shows 450/500.
        /// </summary>
        protected override void Refresh(object dataChangedInfos)
        {
            int redAccount = 0;
            int blueAccount = 0;
            var battleManager = ModelView.BattleService.BattleManager;
            foreach (var item in battleManager.AliveTroops)
            {
                // Any side other than Red is counted into the blue total.
                if (item.Value.Side == BattleSide.Red)
                {
                    redAccount += item.Value.Data.Size;
                }
                else
                {
                    blueAccount += item.Value.Data.Size;
                }
            }

            TeamBar.maxValue = redAccount;
            TeamBar.value = redAccount;
            EnemyBar.maxValue = blueAccount;
            EnemyBar.value = blueAccount;

            TeamHpText.text = string.Format("{0}/{1}", TeamBar.value, TeamBar.maxValue);
            EnemyHpText.text = string.Format("{0}/{1}", EnemyBar.value, EnemyBar.maxValue);

            string teamName = LangUtil.GetString(battleManager.RedPlayer.PlayerName);
            // Names longer than 15 characters are cut to 15 and followed by "...", so a
            // 20-character name shows as 18 characters.
            if (teamName.Length > 15)
            {
                teamName = teamName.Substring(0, 15) + "...";
            }
            TeamName.text = teamName;
            teamName = LangUtil.GetString(battleManager.BluePlayer.PlayerName);
            if (teamName.Length > 15)
            {
                teamName = teamName.Substring(0, 15) + "...";
            }
            EnemyName.text = teamName;

            // The local player's bar always gets the "myself" fill with blue frames, and the
            // opponent always gets the enemy fill with yellow frames. The Team widgets still show
            // the red player's data and the Enemy widgets the blue player's.
            if (battleManager.RedPlayer.Uid == PlayerModel.PlayerData.Id)
            {
                TeamBarFill.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("myself_bar"));
                TeamHeadBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("miaobian_blue"));
                TeamNameBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("jianbain_blue"));

                EnemyBarFill.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("enemy_bar"));
                EnemyHeadBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("miaobian_yellow"));
                EnemyNameBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("jianbain_yellow"));
            }
            else
            {
                EnemyBarFill.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("myself_bar"));
                EnemyHeadBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("miaobian_blue"));
                EnemyNameBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("jianbain_blue"));

                TeamBarFill.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("enemy_bar"));
                TeamHeadBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("miaobian_yellow"));
                TeamNameBg.sprite = Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("jianbain_yellow"));
            }

            // The rosters are rebuilt first, and UpdateStatus then reapplies the stored collapsed
            // or expanded layout.
            UpdateKillHero();

            UpdateStatus();
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so childCount stays fixed during each loop
        /// and every old child gets scheduled. Until the frame ends, the old cells sit next to the
        /// newly made ones.
        /// </summary>
        protected void UpdateKillHero()
        {
            for (int i = 0; i < LeftContent.transform.childCount; i++)
            {
                Destroy(LeftContent.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < RightContent.transform.childCount; i++)
            {
                Destroy(RightContent.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < HeroKillContent.transform.childCount; i++)
            {
                Destroy(HeroKillContent.transform.GetChild(i).gameObject);
            }

            int killNum = 0;
            int getToNum = 0;

            //红方
            ModelView.RedHeroList.Sort(Comparison);
            // The list is sorted in place with Comparison, so live armies come first and the
            // highest Hp leads. An army's kill count is the number of FromHeroList entries with
            // the same ArmyId on the Red side. For example, an army that killed two heroes matches
            // two entries and shows 2.
            foreach (var item in ModelView.RedHeroList)
            {
                var go = Instantiate(LeftBattlePrefab);
                go.transform.SetParent(LeftContent.transform);
                // SetParent keeps the world position by default, so the local position and scale
                // are reset to sit the cell cleanly in the layout.
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(1f, 1f, 1f);

                var comp = go.GetComponent<PvpBattleHeroCell>();
                if (comp != null)
                {
                    killNum = 0;
                    getToNum = ModelView.FromHeroList.Count;
                    for (int j = 0; j < getToNum; j++)
                    {
                        if (ModelView.FromHeroList[j].ArmyId == item.ArmyId && ModelView.FromHeroList[j].Side == BattleSide.Red)
                        {
                            killNum++;
                        }
                    }
                    comp.SetData(item, killNum, item.FrameState.IsDead);
                }
            }

            // Same as the red roster, but kills are matched against the Blue side.
            ModelView.BlueHeroList.Sort(Comparison);
            foreach (var item in ModelView.BlueHeroList)
            {
                var go = Instantiate(RightBattlePrefab);
                go.transform.SetParent(RightContent.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(1f, 1f, 1f);

                var comp = go.GetComponent<PvpBattleHeroCell>();
                if (comp != null)
                {
                    killNum = 0;
                    getToNum = ModelView.FromHeroList.Count;
                    for (int j = 0; j < getToNum; j++)
                    {
                        if (ModelView.FromHeroList[j].ArmyId == item.ArmyId && ModelView.FromHeroList[j].Side == BattleSide.Blue)
                        {
                            killNum++;
                        }
                    }
                    comp.SetData(item, killNum, item.FrameState.IsDead);
                }
            }

            int index = 0;
            var battleManager = ModelView.BattleService.BattleManager;
            // The local player is Red when their id matches RedPlayer's uid, and Blue in every
            // other case.
            BattleSide mySide = battleManager.RedPlayer.Uid == PlayerModel.PlayerData.Id ? BattleSide.Red : BattleSide.Blue;
            // Each key is a dead target and its value is the army that killed it. At most three
            // entries are shown, in the dictionary's enumeration order.
            foreach (var item in ModelView.KillTargetHero.Keys)
            {
                var go = Instantiate(HeroKillPrefab);
                go.transform.SetParent(HeroKillContent.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                var comp = go.GetComponent<PvpKillHeroCell>();
                if (comp != null)
                {
                    comp.SetData(ModelView.KillTargetHero[item], item, mySide);
                }
                index++;

                if (index >= 3)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Sort order: alive before dead, then higher Hp first within each group.
        /// </summary>
        private static int Comparison(ArmyEntity army1, ArmyEntity army2)
        {
            // When exactly one of the two armies is dead, the dead one sorts after the live one.
            if(army1.FrameState.IsDead != army2.FrameState.IsDead)
            {
                return army1.FrameState.IsDead ? 1 : -1;
            }
            // Hp is compared in descending order. For example, Hp 80 against Hp 50 returns -1, so
            // the 80 comes first. Ties return 0, and List.Sort is not stable, so tied armies may
            // swap order from one rebuild to the next.
            if(army1.RtData.Hp > army2.RtData.Hp)
            {
                return -1;
            }
            else if(army1.RtData.Hp == army2.RtData.Hp)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// These are static events, so the HUD subscribes while enabled and unsubscribes in
        /// OnDisable. That keeps a disabled or destroyed HUD from receiving callbacks.
        /// </summary>
        protected void OnEnable()
        {
            ArmyNode.OnSoliderDead += OnSoliderDead;
            BattleHelper.OnDeadArmyEvent += OnDeadArmyEvent;
        }

        protected void OnDisable()
        {
            ArmyNode.OnSoliderDead -= OnSoliderDead;
            BattleHelper.OnDeadArmyEvent -= OnDeadArmyEvent;
        }

        /// <summary>
        /// The slider clamps the value to its range, so the text cannot drop below the slider
        /// minimum. A side that is neither Red nor Blue is ignored.
        /// </summary>
        private void OnSoliderDead(int count, BattleSide side)
        {
            if (side == BattleSide.Red)
            {
                TeamBar.value -= count;
                TeamHpText.text = string.Format("{0}/{1}", TeamBar.value, TeamBar.maxValue);
            }
            else if (side == BattleSide.Blue)
            {
                EnemyBar.value -= count;
                EnemyHpText.text = string.Format("{0}/{1}", EnemyBar.value, EnemyBar.maxValue);
            }
        }

        /// <summary>
        /// Pauses the battle view and all music, and swaps the pause button for the resume button.
        /// </summary>
        private void OnPauseClick()
        {
            _isPause = true;
            BattleFieldView.Pause();
            PauseBtn.gameObject.SetActive(false);
            ResumeBtn.gameObject.SetActive(true);
            SoundManager.PauseAllMusic();
        }

        /// <summary>
        /// _isPause must be cleared first, or OnSpeedClick would call back into this method.
        /// _isSpeed is set to true so that the toggle flips it to 1x, which means resuming always
        /// returns to normal speed.
        /// </summary>
        private void OnResumeClick()
        {
            _isPause = false;
            _isSpeed = true;
            OnSpeedClick();
            BattleFieldView.Resume();
            PauseBtn.gameObject.SetActive(true);
            ResumeBtn.gameObject.SetActive(false);
            SoundManager.ResumeAllMusic();
        }

        /// <summary>
        /// While paused, pressing this button resumes the battle instead. Otherwise it toggles
        /// between SpeedUp(0), labelled 1x, and SpeedUp(1), labelled 2x. For example: speed gives
        /// 2x, pause, then speed resumes at 1x.
        /// </summary>
        private void OnSpeedClick()
        {
            if(_isPause)
            {
                OnResumeClick();
                return;
            }
            if(_isSpeed)
            {
                _isSpeed = false;
                BattleFieldView.SpeedUp(0);
                SpeedTxt.text = "1x";
            }
            else
            {
                _isSpeed = true;
                BattleFieldView.SpeedUp(1);
                SpeedTxt.text = "2x";
            }
        }

        /// <summary>
        /// Closes the HUD, opens the home window and the mail list with the current mail data, and
        /// then loads a scene chosen from the previous scene's name. Only "WorldMapScene" leads to
        /// the playback-complete state with the world background track. Any other previous scene
        /// returns to the city.
        /// </summary>
        private void OnOverClick()
        {
            CODWindowManager.Instance.CloseWindow(UiViewEnum.PvpHudView);
            CODWindowManager.Instance.Open(UiViewEnum.PveHomeNewView, null, WindowLayer.GameGui, WindowAni.DefaultOpen);
            CODWindowManager.Instance.Open(UiViewEnum.MailListView, NoObjSingleton<Model.World.WorldMapData>.Instance.CurrentMailData, WindowLayer.Window, WindowAni.DefaultOpen);

            if (Singleton<SceneLoadManager>.Instance.LastSceneName == "WorldMapScene")
            {
                Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpPlaybackComplete);
                SoundManager.PlayBgAudio("world_BGM02", 0.5f);
            }
            else
            {
                Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
            }
            Close(WindowAni.CloseAniNone);
        }

        /// <summary>
        /// Runs every frame. The elapsed time is truncated to whole seconds before formatting, so
        /// 59.9 shows as 59.
        /// </summary>
        protected void Update()
        {
            TimeTxt.text = Utility.FormatTimeToMinFromSeconds((int)BattleFieldView.TimeElapsed);
        }

        /// <summary>
        /// Logs the flag before flipping it, then reapplies the layout.
        /// </summary>
        protected void OperateButton()
        {
            EDebug.Log("_isExpend=" + _isExpend);
            _isExpend = !_isExpend;
            UpdateStatus();
        }

        /// <summary>
        /// Expanded: both arrow icons use normal scale and the lists sit at x -673.5 and 675.
        /// Collapsed: the icons are mirrored with an x scale of -1 and the lists move further out
        /// to -956 and 976. The y position stays at 48 in both states.
        /// </summary>
        private void UpdateStatus()
        {
            if (_isExpend)
            {
                LeftIcon.transform.localScale = new Vector3(1f, 1f, 1f);
                RightIcon.transform.localScale = new Vector3(1f, 1f, 1f);
                LeftHeroList.anchoredPosition = new Vector2(-673.5f, 48f);
                RightHeroList.anchoredPosition = new Vector2(675f, 48f);
            }
            else
            {
                LeftIcon.transform.localScale = new Vector3(-1f, 1f, 1f);
                RightIcon.transform.localScale = new Vector3(-1f, 1f, 1f);
                LeftHeroList.anchoredPosition = new Vector2(-956f, 48f);
                RightHeroList.anchoredPosition = new Vector2(976f, 48f);
            }
        }

        /// <summary>
        /// Only the first death reported for a given target is recorded, and repeated events for it
        /// are ignored. FromHeroList therefore gains one entry per dead target, which the roster
        /// kill counts depend on.
        /// </summary>
        private void OnDeadArmyEvent(ArmyEntity from, ArmyEntity target)
        {
            if (!ModelView.KillTargetHero.ContainsKey(target))
            {
                ModelView.FromHeroList.Add(from);
                ModelView.KillTargetHero[target] = from;
                UpdateKillHero();
            }
        }

        /// <summary>
        /// Static, so the state is shared by every HUD instance and lasts after the window closes.
        /// It starts collapsed.
        /// </summary>
        public static bool _isExpend = false;
    }
}
