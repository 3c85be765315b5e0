/*
 * A window that raises one hero's rank. It shows the current and next rank cards and the player's
 * exploits against the next rank's cost. The confirm button is enabled only when both the hero's
 * level and the player's exploits are enough. Confirming sends ReqHeroRankUp for
 * ModelView.CurrentData. The reply updates player data and spawns a tips popup comparing the troop
 * counts of the old and new ranks. While enabled, the window reloads the hero on
 * EventHelper.HeroUpdate, and it closes itself when no next rank exists.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.ModelView.Ui.Hero;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroRisingRankView : Window<HeroRisingRankModelView>
    {
        [SerializeField] protected Button CloseBtn;
        [SerializeField] protected Button SureBtn;
        [SerializeField] protected RankCard OldRank;
        [SerializeField] protected RankCard NewRank;
        [SerializeField] protected Text HaveRankCountTxt;
        [SerializeField] protected Text NeedRankCountTxt;

        [SerializeField] protected TipsGroup RankUpTips;

        protected override void Refresh(object dataChangedInfos = null)
        {
            UpdateHero();
        }

        private void Start()
        {
            CloseBtn.onClick.AddListener(OnCloseClick);
            SureBtn.onClick.AddListener(OnSureClick);
        }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so a disabled window gets no hero updates and
            // leaves no handler on the static event.
            EventHelper.HeroUpdate += HeroUpdate;
        }

        private void OnDisable()
        {
            EventHelper.HeroUpdate -= HeroUpdate;
        }


        private void OnCloseClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        private void OnSureClick()
        {
            ReqHeroRankUp reqStem = new ReqHeroRankUp();
            reqStem.HeroKeyId = ModelView.CurrentData.KeyId;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqHeroRankUp, reqStem, BackMsg);
        }


        private void BackMsg(byte[] data)
        {
            // Read before UpdateHeroData, so this is still the rank from before the upgrade.
            Rank oldRank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(ModelView.CurrentData.Rank);
            ResHeroRankUp reqStem = ResHeroRankUp.Parser.ParseFrom(data);
            PlayerModel.PlayerData.UpdateHeroData(reqStem.Hero, true);
            Rank newRank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(reqStem.Hero.Rank);
            List<LevelUpTipsData> datas = new List<LevelUpTipsData>();
            LevelUpTipsData data1 = new LevelUpTipsData();
            data1.TypeName = "Lead";
            data1.OldNum = oldRank.Troops.ToString();
            data1.NewNum = newRank.Troops.ToString();
            datas.Add(data1);
            TipsGroup tips = Utility.AddChildAsLastSibling(RankUpTips, transform);
            tips.SetDatas(datas);
        }


        private void HeroUpdate()
        {
            // Looks the hero up again by Id so that CurrentData holds the latest record.
            ModelView.CurrentData = PlayerModel.PlayerData.GetHeroDataById(ModelView.CurrentData.Id);
            UpdateHero();
        }


        private void UpdateHero()
        {
            OldRank.SetRank(ModelView.CurrentData.Rank);
            NewRank.SetRank(ModelView.CurrentData.Rank + 1, true);
            // At the top rank there is no rank+1 entry, and the window closes. Both rank cards
            // have already been set before this check.
            Rank newRank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(ModelView.CurrentData.Rank + 1);
            if (newRank == null)
            {
                Close(WindowAni.CloseAniNone);
                return;
            }

            HaveRankCountTxt.text = PlayerModel.PlayerData.Exploit.ToString("n0");
            NeedRankCountTxt.text = "/" + newRank.Exploits.ToString("n0");
            // Both conditions must hold. For example, a hero at level 20 with NeedLevel 25 keeps
            // the button disabled even with plenty of exploits.
            bool enough = true;
            if (ModelView.CurrentData.Level < newRank.NeedLevel)
                enough = false;
            if (PlayerModel.PlayerData.Exploit < newRank.Exploits)
                enough = false;

            SureBtn.interactable = enough;
        }
    }
}
