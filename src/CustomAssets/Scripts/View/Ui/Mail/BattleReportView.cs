/*
 * Shows a battle report mail: the time, the battle tile, the two sides' names and positions, troop
 * totals, gained exploit, the win or loss banner and any resource rewards. Refresh reads the
 * ModelView's CurrentMailInfo and first decides whether the reader attacked or defended. Every "1"
 * widget then gets the reader's side and every "2" widget gets the opponent. The hero rows are
 * placed by role rather than by side. Refresh also stores both first players' positions for the
 * position links. The buttons can jump the map to the battle tile, or request a replay whose reply
 * is parsed and handed to the playback scene.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Ui.Mail;
using Assets.CustomAssets.Scripts.View;
using Assets.CustomAssets.Scripts.View.Ui.Mail;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model;

namespace CustomAssets.Scripts.View.Ui.Mail
{
    public class BattleReportView : Assets.CustomAssets.Scripts.Foundation.ModelView.Window<BattleReportModelView>
    {
        [SerializeField]
        protected Button BackButton;

        [SerializeField]
        protected Button BackPlayButton;

        [SerializeField]
        protected Text BattlePos;

        [SerializeField]
        protected Text BattleResult;

        [SerializeField]
        protected Text BattleTime;

        /// <summary>
        /// Widgets ending in 1 show the reader's side and those ending in 2 show the opponent,
        /// whichever side attacked.
        /// </summary>
        [SerializeField]
        protected Image PlayerPic1;

        [SerializeField]
        protected Text PlayerName1;

        [SerializeField]
        protected Text PlayerPos1;

        [SerializeField]
        protected Image PlayerPic2;

        [SerializeField]
        protected Text PlayerName2;

        [SerializeField]
        protected Text PlayerPos2;

        [SerializeField]
        protected Text BattlePower1;

        [SerializeField]
        protected Text BattlePower2;

        [SerializeField]
        protected Text EnterNum1;

        [SerializeField]
        protected Text EnterNum2;

        [SerializeField]
        protected Text LossText1;

        [SerializeField]
        protected Text LossText2;

        [SerializeField]
        protected Text InjuredText1;

        [SerializeField]
        protected Text InjuredText2;

        [SerializeField]
        protected Text FortLostText1;

        [SerializeField]
        protected Text FortLostText2;

        [SerializeField]
        protected Text surviveText1;

        [SerializeField]
        protected Text surviveText2;

        [SerializeField]
        protected Text ExpolitText1;

        [SerializeField]
        protected Text ExpolitText2;

        [SerializeField]
        protected Transform ResouceGroup;

        /// <summary>
        /// Resource reward cells, filled by UpdateReward by resource type; the food cell takes the
        /// Can resource and the metal cell takes Material.
        /// </summary>
        [SerializeField]
        protected BattleItemResourceCell FoodCell;

        [SerializeField]
        protected BattleItemResourceCell SteelCell;

        [SerializeField]
        protected BattleItemResourceCell OilCell;

        [SerializeField]
        protected BattleItemResourceCell MetalCell;

        [SerializeField]
        protected Transform HeroGroup;

        /// <summary>
        /// Template cloned once per troop into HeroGroup or DefHeroGroup.
        /// </summary>
        [SerializeField]
        protected BattleHeroCell HeroCell;

        [SerializeField]
        protected Transform DefHeroGroup;

        [SerializeField]
        protected MailOperateBar Operatebar;

        [SerializeField]
        protected Button WarPosButton;

        [SerializeField]
        protected GameObject BattleSuccess;

        [SerializeField]
        protected GameObject BattleFail;

        /// <summary>
        /// Map tile of the reader's first listed player, set in Refresh and used when PlayerPos1 is
        /// clicked.
        /// </summary>
        private TilePoint _PlayerPos1;

        /// <summary>
        /// Map tile of the opponent's first listed player, set in Refresh and used when PlayerPos2
        /// is clicked.
        /// </summary>
        private TilePoint _PlayerPos2;
        /// <summary>
        /// Does nothing until a mail is selected, and fills the battle part only when the mail has
        /// BattleContent; the operate bar and time are set either way.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            if (this.ModelView.CurrentMailInfo != null)
            {
                string resultKey = string.Empty;
                this.Operatebar.SetData(this.ModelView.CurrentMailInfo);
                // CreateTime is divided by 1000 before formatting, so a stored 1234567000 is
                // passed as 1234567.
                this.BattleTime.text = CommonUtils.TimeFormatYYYY_M_D_H_M(this.ModelView.CurrentMailInfo.CreateTime / 1000L);
                if (this.ModelView.CurrentMailInfo.BattleContent != null)
                {
                    // The battle tile is read from TileCoordinate X and Z, the same pair
                    // OnClickWarPosButton jumps to.
                    this.BattlePos.text = LangUtil.GetString("UI_PVPBattleResult_Position", new string[]
                    {
                        this.ModelView.CurrentMailInfo.BattleContent.TileCoordinate.X.ToString(),
                        this.ModelView.CurrentMailInfo.BattleContent.TileCoordinate.Z.ToString()
                    });
                    // Totals for the reader's side start with own, and the opponent's with other.
                    // The power and fort-lost totals are never added to, so they always show zero.
                    int ownPower = 0;
                    int ownInvolved = 0;
                    int ownDead = 0;
                    int ownInjured = 0;
                    int ownSurvived = 0;
                    int ownFortLost = 0;
                    int ownExploit = 0;
                    int otherExploit = 0;
                    int otherPower = 0;
                    int otherInvolved = 0;
                    int otherDead = 0;
                    int otherInjured = 0;
                    int otherSurvived = 0;
                    int otherFortLost = 0;
                    bool ownSideWon = false;
                    // Removes the hero rows left from an earlier Refresh, so a repeated refresh
                    // does not stack duplicate rows.
                    for (var i = HeroGroup.childCount - 1; i >= 0; i--)
                    {
                        Destroy(HeroGroup.GetChild(i).gameObject);
                    }
                    for (var i = DefHeroGroup.childCount - 1; i >= 0; i--)
                    {
                        Destroy(DefHeroGroup.GetChild(i).gameObject);
                    }
                    // The reader attacked here, so the own totals come from AttPlayer and the
                    // other totals from DefPlayer.
                    if (this.ModelView.CurrentMailInfo.SelfAttackSide())
                    {
                        // Starts from the defeat text and switches to the win text if any own
                        // player has IsWin set, so one winner among several players makes the
                        // whole side count as won.
                        resultKey = "UI_Mail_List_Title_Assault_Defeated";
                        foreach (FightReport.Types.FightPlayer ownPlayer in this.ModelView.CurrentMailInfo.BattleContent.AttPlayer)
                        {
                            if (ownPlayer.IsWin)
                            {
                                resultKey = "UI_Mail_List_Title_Assault_Win";
                                ownSideWon = true;
                            }
                            foreach (TroopInfoReport ownTroop in ownPlayer.TroopInfo)
                            {
                                // Sums over every troop of every own player; for example, two
                                // troops with 100 and 50 involved give an own involved total of
                                // 150.
                                ownInvolved += ownTroop.Invovled;
                                ownDead += ownTroop.Dead;
                                ownInjured += ownTroop.Injury;
                                ownSurvived += ownTroop.Survive;
                                // Attacker troops go to HeroGroup and defender troops to
                                // DefHeroGroup, which matches the mirror branch where the sides
                                // are swapped.
                                var battleHeroCell = Utility.AddChildAsLastSibling<BattleHeroCell>(this.HeroCell, this.HeroGroup);
                                battleHeroCell.SetData(ownTroop);
                            }
                            ownExploit += ownPlayer.GainExpolit;
                        }
                        foreach (FightReport.Types.FightPlayer otherPlayer in this.ModelView.CurrentMailInfo.BattleContent.DefPlayer)
                        {
                            foreach (TroopInfoReport otherTroop in otherPlayer.TroopInfo)
                            {
                                otherInvolved += otherTroop.Invovled;
                                otherDead += otherTroop.Dead;
                                otherInjured += otherTroop.Injury;
                                otherSurvived += otherTroop.Survive;
                                var battleHeroCell = Utility.AddChildAsLastSibling<BattleHeroCell>(this.HeroCell, this.DefHeroGroup);
                                battleHeroCell.SetData(otherTroop);
                            }
                            otherExploit += otherPlayer.GainExpolit;
                        }
                        // Index 0 is read, so this path needs at least one attacking and one
                        // defending player in the report.
                        _PlayerPos1 = new TilePoint(this.ModelView.CurrentMailInfo.BattleContent.AttPlayer[0].X, this.ModelView.CurrentMailInfo.BattleContent.AttPlayer[0].Y);
                        _PlayerPos2 = new TilePoint(this.ModelView.CurrentMailInfo.BattleContent.DefPlayer[0].X, this.ModelView.CurrentMailInfo.BattleContent.DefPlayer[0].Y);

                        FightReport.Types.FightPlayer ownFirst = this.ModelView.CurrentMailInfo.BattleContent.AttPlayer[0];
                        this.PlayerName1.text = ownFirst.Name;
                        this.PlayerPos1.text = string.Format("({0},{1})", ownFirst.X, ownFirst.Y);
                        FightReport.Types.FightPlayer otherFirst = this.ModelView.CurrentMailInfo.BattleContent.DefPlayer[0];
                        this.PlayerName2.text = otherFirst.Name;
                        this.PlayerPos2.text = string.Format("({0},{1})", otherFirst.X, otherFirst.Y);
                        // Makes the position texts clickable, so each one jumps the map to its
                        // stored tile.
                        CODUtil.CreateLink(PlayerPos1,
                            OnClickPlayerPosBtn1,
                            false);
                        CODUtil.CreateLink(PlayerPos2,
                            OnClickPlayerPosBtn2,
                            false);
                    }
                    else
                    {
                        // The reader defended, so the own totals come from DefPlayer and the other
                        // totals from AttPlayer, with the defense result texts.
                        resultKey = "UI_Mail_List_Title_Defense_Defeated";
                        foreach (FightReport.Types.FightPlayer ownPlayer in this.ModelView.CurrentMailInfo.BattleContent.DefPlayer)
                        {
                            if (ownPlayer.IsWin)
                            {
                                resultKey = "UI_Mail_List_Title_Defense_Win";
                                ownSideWon = true;
                            }
                            foreach (TroopInfoReport ownTroop in ownPlayer.TroopInfo)
                            {
                                ownInvolved += ownTroop.Invovled;
                                ownDead += ownTroop.Dead;
                                ownInjured += ownTroop.Injury;
                                ownSurvived += ownTroop.Survive;
                                // The reader's troops are defenders here, so they go to
                                // DefHeroGroup, while the attackers below go to HeroGroup.
                                var battleHeroCell = Utility.AddChildAsLastSibling<BattleHeroCell>(this.HeroCell, this.DefHeroGroup);
                                battleHeroCell.SetData(ownTroop);
                            }
                            ownExploit += ownPlayer.GainExpolit;
                        }
                        foreach (FightReport.Types.FightPlayer otherPlayer in this.ModelView.CurrentMailInfo.BattleContent.AttPlayer)
                        {
                            foreach (TroopInfoReport otherTroop in otherPlayer.TroopInfo)
                            {
                                otherInvolved += otherTroop.Invovled;
                                otherDead += otherTroop.Dead;
                                otherInjured += otherTroop.Injury;
                                otherSurvived += otherTroop.Survive;
                                var battleHeroCell = Utility.AddChildAsLastSibling<BattleHeroCell>(this.HeroCell, this.HeroGroup);
                                battleHeroCell.SetData(otherTroop);
                            }
                            otherExploit += otherPlayer.GainExpolit;
                        }
                        // Position 1 stays the reader's own first player, who is now the first
                        // defender.
                        _PlayerPos1 = new TilePoint(this.ModelView.CurrentMailInfo.BattleContent.DefPlayer[0].X, this.ModelView.CurrentMailInfo.BattleContent.DefPlayer[0].Y);
                        _PlayerPos2 = new TilePoint(this.ModelView.CurrentMailInfo.BattleContent.AttPlayer[0].X, this.ModelView.CurrentMailInfo.BattleContent.AttPlayer[0].Y);

                        FightReport.Types.FightPlayer ownFirst = this.ModelView.CurrentMailInfo.BattleContent.DefPlayer[0];
                        this.PlayerName1.text = ownFirst.Name;
                        this.PlayerPos1.text = string.Format("({0},{1})", ownFirst.X, ownFirst.Y);
                        FightReport.Types.FightPlayer otherFirst = this.ModelView.CurrentMailInfo.BattleContent.AttPlayer[0];
                        this.PlayerName2.text = otherFirst.Name;
                        this.PlayerPos2.text = string.Format("({0},{1})", otherFirst.X, otherFirst.Y);

                        CODUtil.CreateLink(PlayerPos1,
                            OnClickPlayerPosBtn1,
                            false);
                        CODUtil.CreateLink(PlayerPos2,
                            OnClickPlayerPosBtn2,
                            false);
                    }
                    this.BattlePower1.text = CommonUtils.Num_CMD(ownPower);
                    this.BattlePower2.text = CommonUtils.Num_CMD(otherPower);
                    this.EnterNum1.text = CommonUtils.Num_CMD(ownInvolved);
                    this.EnterNum2.text = CommonUtils.Num_CMD(otherInvolved);
                    this.LossText1.text = CommonUtils.Num_CMD(ownDead);
                    this.LossText2.text = CommonUtils.Num_CMD(otherDead);
                    this.InjuredText1.text = CommonUtils.Num_CMD(ownInjured);
                    this.InjuredText2.text = CommonUtils.Num_CMD(otherInjured);
                    this.surviveText1.text = CommonUtils.Num_CMD(ownSurvived);
                    this.surviveText2.text = CommonUtils.Num_CMD(otherSurvived);
                    this.FortLostText1.text = CommonUtils.Num_CMD(ownFortLost);
                    this.FortLostText2.text = CommonUtils.Num_CMD(otherFortLost);
                    this.ExpolitText1.text = CommonUtils.Num_CMD(ownExploit);
                    this.ExpolitText2.text = CommonUtils.Num_CMD(otherExploit);
                    // The result key is settled by now: defeat by default, or win if any own
                    // player won.
                    this.BattleResult.text = LangUtil.GetString(resultKey, new string[0]);
                    // Exactly one of the two banners is active, depending on whether any own
                    // player won.
                    this.BattleSuccess.SetActive(ownSideWon);
                    this.BattleFail.SetActive(!ownSideWon);
                    // Runs after the totals, only on the path where BattleContent exists.
                    this.UpdateReward();
                }
            }
        }

        protected void OnEnable()
        {
            // Paired with OnDisable, so each enable adds a single listener per button and a
            // re-enabled window does not fire a handler twice.
            this.BackButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.CloseWindow));
            this.BackPlayButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.BattleBackPlay));
            this.WarPosButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickWarPosButton));
        }

        protected void OnDisable()
        {
            // A new UnityAction made from the same instance method compares equal to the one added
            // in OnEnable, so this removes it.
            this.BackButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.CloseWindow));
            this.BackPlayButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.BattleBackPlay));
            this.WarPosButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OnClickWarPosButton));
        }

        /// <summary>
        /// Only Resource rewards are shown, and each one is routed to its cell by casting the
        /// reward id to ResourceType; ids other than the four listed are skipped.
        /// </summary>
        private void UpdateReward()
        {
            // Checks the mail and its content again so the method does not rely on the caller's
            // checks.
            if (this.ModelView.CurrentMailInfo == null || this.ModelView.CurrentMailInfo.BattleContent == null)
            {
                return;
            }
            foreach (var reward in ModelView.CurrentMailInfo.BattleContent.Rewards)
            {
                if (reward.RewardType == RewardType.Resource)
                {
                    switch ((ResourceType) reward.Id)
                    {
                        case ResourceType.Steel:
                            SteelCell.SetNum(reward.Value);
                            break;
                        case ResourceType.Oil:
                            OilCell.SetNum(reward.Value);
                            break;
                        case ResourceType.Can:
                            FoodCell.SetNum(reward.Value);
                            break;
                        case ResourceType.Material:
                            MetalCell.SetNum(reward.Value);
                            break;
                    }
                }
            }
        }

        private void CloseWindow()
        {
            this.Close(Assets.CustomAssets.Scripts.Foundation.UI.WindowAni.CloseAniNone);
        }

        private void BattleBackPlay()
        {
            // Disables the button at once, so repeated clicks cannot send several replay requests
            // while one is pending.
            this.BackPlayButton.enabled = false;
            if (this.ModelView.CurrentMailInfo != null && this.ModelView.CurrentMailInfo.BattleContent != null)
            {
                // A replay is requested only when the mail has a defending army; otherwise a
                // message box is shown and the button is enabled again.
                if (this.ModelView.CurrentMailInfo.HaveDefendsArmy())
                {
                    ReqPvpReplay reqPvpReplay = new ReqPvpReplay();
                    reqPvpReplay.BattleId = this.ModelView.CurrentMailInfo.BattleContent.BattleId;
                    // The reply bytes are handled by RequestCallback.
                    NoObjSingleton<Assets.CustomAssets.Scripts.Foundation.Common.PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqPvpReplay, reqPvpReplay, new System.Action<byte[]>(this.RequestCallback));
                    return;
                }
                else
                {
                    Assets.CustomAssets.Scripts.Model.Tip.MessageBoxManager.Show(new Assets.CustomAssets.Scripts.Model.Tip.MessageBoxInfo
                    {
                        Contents = LangUtil.GetString("IDS_Name_Mail_Defender_No_Army", new string[0])
                    });
                    this.BackPlayButton.enabled = true;
                    return;
                }
            }
            // Reached only when there is no mail or no BattleContent.
            EDebug.Log("mail error", false);
        }

        /// <summary>
        /// Stores the mail and the parsed replay in WorldMapData before any windows close and
        /// before the playback scene loads, so both are in place when that scene starts.
        /// </summary>
        private void RequestCallback(byte[] obj)
        {
            NoObjSingleton<WorldMapData>.Instance.CurrentMailData = ModelView.CurrentMailInfo;
            NoObjSingleton<WorldMapData>.Instance.CurrentPvpData = ReqBattleInfo.Parser.ParseFrom(obj);
            CODWindowManager.Instance.CloseAll();
            Assets.CustomAssets.Scripts.Foundation.Common.Singleton<Assets.CustomAssets.Scripts.Foundation.Utils.SceneLoadManager>.Instance.LoadScene(Assets.CustomAssets.Scripts.Foundation.Utils.SceneStateEnum.PvpPlaybackEnter);
        }

        /// <summary>
        /// Closes all windows and popups before moving the map, so the world view is not covered;
        /// the handler for PlayerPos2 below works the same way.
        /// </summary>
        private void OnClickPlayerPosBtn1()
        {
            CODWindowManager.Instance.CloseAllWindowAndPopup();
            CommonViewUtil.GotoWorldPoint(_PlayerPos1);
        }

        private void OnClickPlayerPosBtn2()
        {
            CODWindowManager.Instance.CloseAllWindowAndPopup();
            CommonViewUtil.GotoWorldPoint(_PlayerPos2);
        }

        /// <summary>
        /// Builds the target from TileCoordinate X and Z, the same tile shown in BattlePos, and
        /// then closes windows and jumps there like the position links do.
        /// </summary>
        private void OnClickWarPosButton()
        {
            TilePoint tilePoint = new TilePoint(this.ModelView.CurrentMailInfo.BattleContent.TileCoordinate.X, this.ModelView.CurrentMailInfo.BattleContent.TileCoordinate.Z);
            CODWindowManager.Instance.CloseAllWindowAndPopup();
            CommonViewUtil.GotoWorldPoint(tilePoint);
        }
    }
}
