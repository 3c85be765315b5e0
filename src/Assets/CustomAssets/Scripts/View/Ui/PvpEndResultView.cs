/*
 * Shows the result screen after a battle playback, built from the mail stored as the current mail
 * data in the world map data. Each refresh reads that mail, fills the two player panels, the
 * place, the time and the reward list, then sets the win or loss title and plays the matching
 * sound. Player battles read their data from the mail's battle content, and other mails parse the
 * content bytes as a monster report. The two buttons either reload the battle scene or leave it,
 * choosing the next scene from the forced guide state and the previous scene name.
 */
using System.Text;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.UI;
using UFramework;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.Mail;
using Assets.CustomAssets.Scripts.Foundation.Sound;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    /// <summary>
    /// Result window whose data fields are filled in by ShowResult on every refresh.
    /// </summary>
    public class PvpEndResultView : Window<PvpEndResultModelView>
    {
        [SerializeField]
        protected Button ReplayBtn;

        [SerializeField]
        protected Button ExitBtn;

        [SerializeField]
        protected Text ResultText;

        [SerializeField]
        protected GameObject RewardContent;

        [SerializeField]
        protected GameObject RewardItemPrefab;

        [SerializeField]
        protected Text PlaceTxt;

        [SerializeField]
        protected Text TimeTxt;

        [SerializeField]
        protected BattleMailPlayer BattleMailPlayer1;

        [SerializeField]
        protected BattleMailPlayer BattleMailPlayer2;

        /// <summary>
        /// Mail read from the world map data during the last ShowResult call.
        /// </summary>
        ProtoMailInfo _pmi;

        protected void Start()
        {
            // The replay button is hidden while the forced guide is running, so during the guide
            // the player can only exit.
            ReplayBtn.gameObject.SetActive(!ForceGuideManager.Instance.GetGuideStart());
            ReplayBtn.onClick.AddListener(OnReplayClick);
            ExitBtn.onClick.AddListener(OnExitClick);
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            ShowResult();
        }

        /// <summary>
        /// Closes the window without an animation, then reloads the scene named "PVPScene" to play
        /// the battle again.
        /// </summary>
        void OnReplayClick()
        {
            this.Close(WindowAni.CloseAniNone);
            Singleton<SceneLoadManager>.Instance.ReLoadScene("PVPScene", null);

        }
        /// <summary>
        /// Closes the battle HUD, opens the home view on the game GUI layer, then loads the next
        /// scene.
        /// </summary>
        void OnExitClick()
        {
            CODWindowManager.Instance.CloseWindow(UiViewEnum.PvpHudView);
            CODWindowManager.Instance.Open(UiViewEnum.PveHomeNewView, null, WindowLayer.GameGui);


            // Outside the forced guide, the mail list is reopened with the same mail that this
            // window showed.
            if (!ForceGuideManager.Instance.GetGuideStart())
            {
                CODWindowManager.Instance.Open(UiViewEnum.MailListView, NoObjSingleton<WorldMapData>.Instance.CurrentMailData);
            }

            // The forced guide always returns to the city; otherwise a playback started from the
            // world map goes back there with its music, and any other source goes to the city.
            if (ForceGuideManager.Instance.GetGuideStart())
            {
                Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
            }
            else if (Singleton<SceneLoadManager>.Instance.LastSceneName == "WorldMapScene")
            {
                Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpPlaybackComplete);
                SoundManager.PlayBgAudio("world_BGM02", 0.5f);
            }
            else
            {

                Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
            }

            // The window closes itself last, after the new views are opened and the scene load has
            // been requested.
            this.Close(WindowAni.CloseAniNone);
        }
        /// <summary>
        /// Fills the view from the current mail; when there is no mail it returns at once and
        /// leaves every field as it was.
        /// </summary>
        private void ShowResult()
        {
            _pmi = NoObjSingleton<WorldMapData>.Instance.CurrentMailData;

            if (_pmi == null)
            {
                return;
            }
            // Stays false unless a listed player's Uid matches the local player or the monster
            // report sets it.
            bool isWin = false;
            if (_pmi.MailType == MailType.BattlePlayer)
            {
                foreach (FightReport.Types.FightPlayer item in _pmi.BattleContent.AttPlayer)
                {
                    if (PlayerModel.PlayerData.Id == item.Uid)
                    {
                        isWin = item.IsWin;
                    }

                    // Called once for each attacker, so if there are several, the panel ends up
                    // holding the last one in the list.
                    BattleMailPlayer1.SetData(item);
                }

                // A match here overrides one found among the attackers, because isWin is assigned
                // each time a Uid matches.
                foreach (FightReport.Types.FightPlayer item in _pmi.BattleContent.DefPlayer)
                {
                    if (PlayerModel.PlayerData.Id == item.Uid)
                    {
                        isWin = item.IsWin;
                    }

                    BattleMailPlayer2.SetData(item);
                }

                if (_pmi.BattleContent.TileCoordinate != null)
                {
                    PlaceTxt.text = LangUtil.GetString("UI_Mail_Detail_Position", _pmi.BattleContent.TileCoordinate.X.ToString(), _pmi.BattleContent.TileCoordinate.Z.ToString());
                }

                // Each reward adds a new cell after any existing children; the icon comes from
                // treating the reward Id as a ResourceType.
                foreach (RewardInfo item in _pmi.BattleContent.Rewards)
                {
                    GameObject go = Utility.AddChildGameObjectAsLastSibling(RewardItemPrefab, RewardContent.transform);
                    RewardItemCell rewardCell = go.GetComponent<RewardItemCell>();

                    if (rewardCell != null)
                    {
                        rewardCell.SetData(CODUtil.GetResIconByType((ResourceType)item.Id), item.Value);
                    }
                }
            }
            else
            {
                // Mails that are not player battles keep their report as serialized protobuf bytes
                // in Content.
                MonsterReport monsterReport = MonsterReport.Parser.ParseFrom(_pmi.Content);
                BattleMailPlayer1.SetMonsterReportData(monsterReport);
                // The same report feeds both panels; the extra true argument marks the second
                // panel's call.
                BattleMailPlayer2.SetMonsterReportData(monsterReport, true);
                isWin = monsterReport.BattleResult;

                if (monsterReport.TileCoordinate != null)
                {
                    PlaceTxt.text = LangUtil.GetString("UI_Mail_Detail_Position", monsterReport.TileCoordinate.X.ToString(), monsterReport.TileCoordinate.Z.ToString());
                }


                foreach (RewardInfo item in monsterReport.Loot)
                {
                    GameObject go = Utility.AddChildGameObjectAsLastSibling(RewardItemPrefab, RewardContent.transform);
                    RewardItemCell rewardCell = go.GetComponent<RewardItemCell>();

                    if (rewardCell != null)
                    {
                        string iconName = CODUtil.GetResIconByType((ResourceType)item.Id);
                        // Item rewards take their icon from the item table entry with the reward's
                        // Id instead of the resource icon.
                        if (item.RewardType == RewardType.Item)
                        {
                            UFramework.Item data = GdsManager.Instance.GetGds<GdsItem>().GetItemById(item.Id);
                            iconName = FileUtil.GetFileFullPath(data.Icon);
                            rewardCell.SetData(iconName, item.Value);
                        }
                        else if (item.RewardType == RewardType.Weapon)
                        {
                            // Weapon rewards use only the first weapon entry's config id, and the
                            // cell is only filled when that config exists.
                            WeaponBasic data = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(item.Weapon[0].WeaponConfigId);

                            if (data != null)
                            {
                                bool isActive = false;

                                name = isActive ? data.IconName + "_b" : data.IconName + "_s";

                                // A weapon cell always shows a count of 1, whatever item.Value
                                // holds.
                                rewardCell.SetData(FileUtil.GetFileFullPath(name), 1);
                            }
                        }
                        else
                        {
                            rewardCell.SetData(iconName, item.Value);
                        }
                    }
                }
            }

            // CreateTime is divided by 1000 before formatting, so a value of 5000 is passed as 5.
            TimeTxt.text = CommonUtils.TimeFormatYYYY_M_D_H_M(_pmi.CreateTime / 1000);
            ResultText.text = LangUtil.GetString(isWin ? "UI_Mail_Detail_Title_Assault_Win" : "UI_Mail_Detail_Title_Assault_Defeated");

            SoundManager.PlayAudioEffect(isWin ? AudioNameEnum.PVP_Default_BattleVictory.ToString() : AudioNameEnum.PVP_Default_BattleDefeat.ToString());
        }

        /// <summary>
        /// Adds the Dead count of every troop report, for example 3 and 4 give 7; a null list gives
        /// 0.
        /// </summary>
        int GetKillEmenyNum(Google.Protobuf.Collections.RepeatedField<TroopInfoReport> troopInfos)
        {
            int num = 0;
            if (troopInfos != null)
            {
                foreach (TroopInfoReport item in troopInfos)
                {
                    num += item.Dead;
                }
            }
            return num;
        }
    }
}
