/*
 * A table-view cell that shows either an owned hero (SetData(ProtoHero)) or a hero's shard item
 * (SetData(ProtoItem)). Both fill modes look up the hero list entry and rebuild the same name,
 * rarity background, portrait and star widgets. Hero mode stores _ph, and the detail button opens
 * that hero's window. Shard mode stores _pi, compares the shard count with the star requirement,
 * and shows either a recruit button or a shard icon with the count. Recruiting sends a compose
 * request built from _pi, and the reply updates the player's hero data.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.UI.TableView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Building;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroCard : TableViewItem
    {
        [SerializeField] protected Button DetailBtn;
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text LevelTxt;
        [SerializeField] protected Text StarLevelTxt;
        [SerializeField] protected Transform QualityRoot;
        [SerializeField] protected Image PeopleImg;
        [SerializeField] protected Image SuiPianImg;
        [SerializeField] protected Text SuiPianCountTxt;

        [SerializeField] protected Button RecruitBtn;

        [SerializeField] protected Image HilightImg;
        [SerializeField] protected GuideSetBtn Guidebtn;

        [SerializeField] protected Image InWarImg;

        /// <summary>
        /// _ph is set only in hero mode and is what the detail button opens; _pi is set only in
        /// shard mode and is what recruiting composes from.
        /// </summary>
        private ProtoHero _ph;
        private ProtoItem _pi;

        protected void Start()
        {
            DetailBtn.onClick.AddListener(OnDetailClick);
            // RecruitBtn is an optional reference, so its listener is wired only when it is
            // assigned; SuiPianImg and HilightImg are likewise null-checked where they are used.
            if (RecruitBtn != null)
            {
                RecruitBtn.onClick.AddListener(OnRecruitClick);
            }
        }

        private void OnRecruitClick()
        {
            // Needs an earlier SetData(ProtoItem) call, since _pi is only assigned there; the
            // item's Param1 is the same hero list id that SetData(ProtoItem) uses to find the
            // hero.
            Item item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(_pi.ItemId);
            ReqHeroCompose rhc = new ReqHeroCompose();
            rhc.HeroListConfigId = item.Param1;
            // The reply goes to BackMsg, which parses a ResHeroCompose and passes the returned
            // hero to PlayerModel.PlayerData; the card itself is not redrawn here.
            PomeloClient.Instance.Request(CmdWrapper.Types.CmdType.ReqHeroCompose, rhc, BackMsg, null);
        }

        private void BackMsg(byte[] obj)
        {
            ResHeroCompose res = ResHeroCompose.Parser.ParseFrom(obj);
            PlayerModel.PlayerData.UpdateHeroData(res.Hero, true);
        }

        public void SetData(ProtoHero ph)
        {
            // Guide naming runs before the null check and uses the type id, so TypeId 1003 gives
            // "HeroCard_1003"; it is skipped when VersionBranch.IsFuture is set.
            if (!CustomAssets.Scripts.Foundation.VersionBranch.VersionBranch.IsFuture && ph != null)
            {
                Guidebtn.SetName("HeroCard_" + ph.TypeId);
            }

            _ph = ph;
            // A null hero returns with only _ph cleared, which leaves the old visuals in place
            // while the detail click opens nothing.
            if (_ph == null)
            {
                return;
            }

            // Hides the shard-mode widgets (recruit button, shard icon, highlight, count) that a
            // recycled cell may still be showing.
            if (RecruitBtn != null)
            {
                RecruitBtn.gameObject.SetActive(false);
            }

            if (SuiPianImg != null)
            {
                SuiPianImg.transform.parent.gameObject.SetActive(false);
            }

            if (HilightImg != null)
            {
                HilightImg.gameObject.SetActive(false);
            }

			SuiPianCountTxt.text = string.Empty;

            // The level row is turned back on because shard mode hides it.
            LevelTxt.transform.parent.gameObject.SetActive(true);
            LevelTxt.text = LangUtil.GetString("UI_Player_Text_SkillLv", _ph.Level.ToString());

            HeroList heroList = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(_ph.TypeId);
            NameTxt.text = LangUtil.GetString(heroList.Name);

            // The background prefab is picked by rarity minus 2, so Rare 4 loads "HeroQualityBg2";
            // if the load returns null, QualityRoot is left empty after clearing.
            string qualityPath = "HeroQualityBg" + (heroList.Rare - 2);
            string fullPath = FileUtil.GetFileFullPath(qualityPath);
            GameObject obj = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<GameObject>(fullPath);
            ClearQualityRoot();
            if (obj != null)
            {
                // Any previous background under QualityRoot is destroyed first, so a reused cell
                // holds only the current one.
                GameObject go = GameObject.Instantiate(obj);
                go.transform.SetParent(QualityRoot);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }

            PeopleImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(CODUtil.GetHeroIconByName(heroList.Icon));
            PeopleImg.SetNativeSize();
            // SetNativeSize resets the image to the sprite's pixel size and the 1.5 scale then
            // enlarges it, so these two steps must stay in this order.
            PeopleImg.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            // The star count shown is capped at 5, so Star 7 displays "5".
            StarLevelTxt.text = Math.Min(5, _ph.Star).ToString();

            // InWarImg is set in both branches because a reused cell may still show the previous
            // hero's state.
            if (ph.HeroState == HeroState.Warpath)
            {
                InWarImg.gameObject.SetActive(true);
            }
            else
            {
                InWarImg.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shard-mode fill. It clears _ph, so a recycled cell that last showed a hero no longer
        /// opens that hero's detail on click.
        /// </summary>
        public void SetData(ProtoItem pi)
        {
            _pi = pi;
            _ph = null;
            Item item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(pi.ItemId);
            // Param1 of the shard item is the hero list id, and the star entry looked up with the
            // hero's StarMin supplies the shard count needed.
            HeroList heroList = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(item.Param1);
            StarAttribute star = GdsManager.Instance.GetGds<GdsStarAttribute>().GetItemById(heroList.StarMin);
            NameTxt.text = LangUtil.GetString(heroList.Name);

            string qualityPath = "HeroQualityBg" + (heroList.Rare - 2);
            string fullPath = FileUtil.GetFileFullPath(qualityPath);
            GameObject obj = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<GameObject>(fullPath);
            ClearQualityRoot();
            if (obj != null)
            {
                GameObject go = GameObject.Instantiate(obj);
                go.transform.SetParent(QualityRoot);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }

            LevelTxt.transform.parent.gameObject.SetActive(false);
            PeopleImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(CODUtil.GetHeroIconByName(heroList.Icon));
            PeopleImg.SetNativeSize();
            PeopleImg.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            StarLevelTxt.text = Math.Min(5, heroList.StarMin).ToString();

            if (RecruitBtn != null)
            {
                // With Count 12 and GetNeed 10 the card shows the recruit button, the highlight
                // and "12/10"; with Count 4 it shows the shard icon and a red "4" followed by
                // "/10". This block, including the count text, runs only when RecruitBtn is
                // assigned.
                if (pi.Count >= star.GetNeed)
                {
                    RecruitBtn.gameObject.SetActive(true);
                    if (HilightImg != null)
                    {
                        HilightImg.gameObject.SetActive(true);
                    }

                    SuiPianCountTxt.text = pi.Count + "/" + star.GetNeed;
                    SuiPianImg.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    SuiPianImg.transform.parent.gameObject.SetActive(true);
                    SuiPianImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(CODUtil.GetHeroIconByName(item.Icon));
                    RecruitBtn.gameObject.SetActive(false);
                    if (HilightImg != null)
                    {
                        HilightImg.gameObject.SetActive(false);
                    }

                    SuiPianCountTxt.text = "<color=#ff0000>" + pi.Count + "</color>/" + star.GetNeed;
                }
            }
        }

        private void OnDetailClick()
        {
            if (_ph != null)
            {
                // CurUiModelType is switched to Hero before the detail window opens.
                CityView.CurUiModelType = UIModelType.Hero;
                CODWindowManager.Instance.Open(UiViewEnum.HeroDetailView, _ph, WindowLayer.Window, WindowAni.DefaultOpen);
            }
        }

        private void ClearQualityRoot()
        {
            // Destroys every child; Unity removes destroyed objects at the end of the frame, so
            // childCount stays the same while this loop runs.
            for (int i = QualityRoot.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(QualityRoot.GetChild(i).gameObject);
            }
        }

        private void LoadSceneCompletFromHero(string obj)
        {
            CODWindowManager.Instance.Open(UiViewEnum.HeroDetailView, _ph, WindowLayer.Window, WindowAni.DefaultOpen);
        }
    }
}
