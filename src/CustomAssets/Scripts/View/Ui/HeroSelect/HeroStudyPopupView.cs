/*
 * Popup that shows the cost and gains of studying one hero potential and sends the study request.
 * Refresh reads the hero and the potential's config entry from the model view and shows owned
 * shards against the cost. It enables the study button only when the potential is able and
 * affordable, then rebuilds the stat rows and the skill preview. Hero update events replace the
 * model's hero with the player's current copy and refresh again. Closing, by either button, posts
 * StudyClose first.
 */
using System.Collections.Generic;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using CustomAssets.Scripts.ModelView.Ui.Hero;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.HeroSelect;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UFramework;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroStudyPopupView : Window<HeroStudyPopupModelView>
    {
        /// <summary>
        /// Static event posted whenever the popup closes, both after studying and from the close
        /// button.
        /// </summary>
        public static System.Action StudyClose;

        [SerializeField] protected Button CloseBtn;
        [SerializeField] protected Button StudyBtn;

        [SerializeField] protected GameObject SkillObj;
        [SerializeField] protected HeroSkillRect SkillOld;
        [SerializeField] protected HeroSkillRect SkillNew;

        [SerializeField] protected Image Icon;
        [SerializeField] protected Text CountTxt;
        [SerializeField] protected Button PlusBtn;
        [SerializeField] protected ScrollRect Trans;
        [SerializeField] protected HeroExpLevelUpText Cell;
        [SerializeField] protected ItemGetSourceView ItemGetSourceView;

        private readonly List<HeroExpLevelUpText> _list = new List<HeroExpLevelUpText>();

        #region life cycle

        private void OnEnable()
        {
            EventHelper.HeroUpdate += HeroUpdate;
        }

        private void OnDisable()
        {
            EventHelper.HeroUpdate -= HeroUpdate;
        }

        private void HeroUpdate()
        {
            // Looks the hero up again by KeyId, so the popup shows the data as it is after the
            // update.
            var ph = PlayerModel.PlayerData.GetHeroDataByKeyId(ModelView.Data.HeroData.KeyId);

            ModelView.Data.HeroData = ph;
            Refresh();
        }

        private void Start()
        {
            CloseBtn.onClick.AddListener(OnCloseClick);
            StudyBtn.onClick.AddListener(OnStudyClick);

            // The plus button is hidden from the start.
            PlusBtn.gameObject.SetActive(false);
        }

        #endregion

        private void OnStudyClick()
        {
            // Sends the request and closes the popup at once, without waiting for a reply.
            PlayerNetManager.StuduPotential(ModelView.Data.HeroData.KeyId, ModelView.Data.GdsData.Id);
            OnCloseClick();
        }

        private void OnCloseClick()
        {
            Utility.SafePostEvent(StudyClose);
            Close(WindowAni.CloseAniNone, null);
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            var hd = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ModelView.Data.HeroData.TypeId);
            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(hd.HeroCardId);

            Icon.sprite = CODUtil.GetItemSpriteByName(item.Icon);

            var shardpi = PlayerModel.PlayerData.GetItemByBehavier(ItemBehavior.HeroShardItem, ModelView.Data.HeroData
                .TypeId);

            // When the player has no shard item, the owned count is zero.
            var curcount = shardpi == null ? 0 : shardpi.Count;

            if (ItemGetSourceView != null)
            {
                ItemGetSourceView.gameObject.SetActive(false);
            }

            if (ModelView.Data.GdsData.CostCardNum > curcount)
            {
                // The cost shows in red when it exceeds the owned count; for example, cost 20 with
                // 15 owned shows a red 20 followed by a grey /15.
                CountTxt.text = "<color=#FF0000>" + ModelView.Data.GdsData.CostCardNum
                                                  + "</color><color=#A6A6A7FF>/" + curcount + "</color>";
            }
            else
            {
                CountTxt.text = ModelView.Data.GdsData.CostCardNum + "<color=#A6A6A7FF>/" + curcount + "</color>";
            }

            // Study is allowed only when SkillType is Able and the owned count covers the cost.
            var act = true;

            if (ModelView.Data.SkillType != TalentType.Able)
            {
                act = false;
            }
            else if (ModelView.Data.GdsData.CostCardNum > curcount)
            {
                act = false;
            }

            StudyBtn.interactable = act;

            // Rows from the previous Refresh are destroyed and dropped from the list before the
            // current ones are added.
            foreach (var com in _list)
            {
                Destroy(com.gameObject);
            }

            _list.Clear();

            if (ModelView.Data.GdsData.StrengthImprove > 0)
            {
                // Only positive improvements get a row, and the old value column is left empty.
                AddCell("Strength", string.Empty, ModelView.Data.GdsData.StrengthImprove.ToString());
            }

            if (ModelView.Data.GdsData.StaminaImprove > 0)
            {
                AddCell("Stamina", string.Empty, ModelView.Data.GdsData.StaminaImprove.ToString());
            }

            if (ModelView.Data.GdsData.SkillGetGrow > 0)
            {
                SkillObj.SetActive(true);
                int sid = 0;
                int slevel = 0;

                // SkillGetGrow 1 to 3 picks the hero's first to third PVP skill; any other
                // positive value leaves sid at 0.
                switch (ModelView.Data.GdsData.SkillGetGrow)
                {
                    case 1:
                        sid = hd.PVPSkillId1;

                        break;
                    case 2:
                        sid = hd.PVPSkillId2;

                        break;
                    case 3:
                        sid = hd.PVPSkillId3;

                        break;
                    default:
                        break;
                }

                if (ModelView.Data.HeroData.HeroSkills.ContainsKey(sid))
                {
                    slevel = ModelView.Data.HeroData.HeroSkills[sid];
                }

                // A skill missing from HeroSkills, or with a level of zero or less, counts as
                // level 1, so an unlearned skill previews level 1 going to 2.
                if (slevel <= 0)
                {
                    slevel = 1;
                }

                SkillOld.SetData(sid, slevel);
                SkillNew.SetData(sid, slevel + 1);
            }
            else
            {
                SkillObj.SetActive(false);
            }
        }

        /// <summary>
        /// Instantiates the row template as the last child of the scroll content and records it, so
        /// the next Refresh can remove it.
        /// </summary>
        private void AddCell(string typename, string oldcount, string newcount)
        {
            var td = new LevelUpTipsData();

            td.NewNum = newcount;
            td.OldNum = oldcount;
            td.TypeName = typename;

            var txt = Cell.AddChildAsLastSibling<HeroExpLevelUpText>(Trans.content);

            txt.SetData(td);
            _list.Add(txt);
        }
    }
}
