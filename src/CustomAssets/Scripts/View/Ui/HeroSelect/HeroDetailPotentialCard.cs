/*
 * Displays a hero's talent tree: a fixed set of TalentRect nodes and TalentLine connectors laid
 * out in the scene, plus the count of the hero's shard items. SetData gives each node its talent
 * for the hero's talent type and star level and marks learned nodes Complete. A second pass then
 * unlocks nodes whose prerequisites are all complete and enables only the lines that leave
 * complete nodes. Clicking a node highlights it and opens the study popup for that talent and
 * hero; closing the popup removes the highlight. Node and line lookups by position id use
 * dictionaries built on first use.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.ModelView.Ui.Hero;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroDetailPotentialCard : MonoBehaviour
    {
        [SerializeField] protected TalentLine[] Lines;
        [SerializeField] protected TalentRect[] Steps;
        [SerializeField] protected Text StudyCount;
        [SerializeField] protected Text MaxCount;

        /// <summary>
        /// Set once the node dictionary is built; it is never rebuilt, so changes to Steps after
        /// the first lookup are not seen.
        /// </summary>
        private bool _stepinit;
        /// <summary>
        /// Same as _stepinit, for the line dictionary.
        /// </summary>
        private bool _lineinit;
        private ProtoHero _ph;

        private readonly Dictionary<int,TalentRect> _stepDic=new Dictionary<int, TalentRect>();
        /// <summary>
        /// Lines grouped by the position id they start from, since one node can have several
        /// outgoing lines.
        /// </summary>
        private readonly Dictionary<int, List<TalentLine>> _lineDic=new Dictionary<int, List<TalentLine>>();


        /// <summary>
        /// Node currently shown as selected; only one is highlighted at a time.
        /// </summary>
        private TalentRect _currentSelectRect;

        void OnEnable()
        {
            // Both events are static, so the handlers are attached only while this card is active.
            TalentRect.OnTalentRectClick += OnTalentRectClick;

            HeroStudyPopupView.StudyClose += StudyClose;
        }

        void OnDisable()
        {
            TalentRect.OnTalentRectClick -= OnTalentRectClick;

            HeroStudyPopupView.StudyClose -= StudyClose;
        }

        private void StudyClose()
        {
            if (_currentSelectRect != null)
            {
                _currentSelectRect.SetSelect(false);
            }
        }

        private void OnTalentRectClick(TalentRect tr)
        {
            if (_currentSelectRect != null)
            {
                _currentSelectRect.SetSelect(false);
            }
            _currentSelectRect = tr;
            _currentSelectRect.SetSelect(true);

            // The popup receives the node's talent data, its current state and the hero last
            // passed to SetData.
            HeroStudyData data = new HeroStudyData();
            data.GdsData = tr.GetData();
            data.SkillType = tr.GetTalentType();
            data.HeroData = _ph;
            CODWindowManager.Instance.Open(UiViewEnum.HeroStudyPopupView, data);
        }

        TalentRect GetStepByPos(int posid)
        {
            if (!_stepinit)
            {
                _stepDic.Clear();
                foreach (TalentRect tr in Steps)
                {
                    // Dictionary.Add throws on a repeated key, so every node's PosId must be
                    // unique.
                    _stepDic.Add(tr.PosId,tr);
                }
                _stepinit = true;
            }
            // Unknown ids return null, which the availability check treats as an unmet
            // prerequisite.
            return _stepDic.ContainsKey(posid) ? _stepDic[posid]:null;
        }
        private List<TalentLine> GetLineByPos(int posid)
        {
            if (!_lineinit)
            {
                _lineDic.Clear();
                foreach (TalentLine tl in Lines)
                {
                    if (_lineDic.ContainsKey(tl.FromId))
                    {
                        _lineDic[tl.FromId].Add(tl);
                    }
                    else
                    {
                        List<TalentLine> ltl=new List<TalentLine>();
                        ltl.Add(tl);
                        _lineDic.Add(tl.FromId,ltl);
                    }
                }
                _lineinit = true;
            }
            // Returns a new empty list for nodes with no outgoing lines, so callers can loop
            // without a null check.
            return _lineDic.ContainsKey(posid) ? _lineDic[posid] : new List<TalentLine>();
        }

        public void SetData(ProtoHero ph)
        {
            _ph = ph;
            HeroList hero = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ph.TypeId);
            // Talents are chosen by the hero type's talent tree and the hero's current star count.
            List<HeroTalent> data = GdsManager.Instance.GetGds<GdsHeroTalent>().GetItemList(hero.HeroTalentType, ph.Star);
            ProtoItem item = PlayerModel.PlayerData.GetItemByBehavier(Assets.CustomAssets.Scripts.Model.ClientSync.ItemBehavior.HeroShardItem, ph.TypeId);
            // Having no shard item counts as zero.
            int count = item == null ? 0 : item.Count;
            StudyCount.text = count.ToString();

            foreach (TalentRect rect in Steps)
            {
                // Cleared first, so a node with no matching talent at this star level shows
                // nothing rather than data left from a previous hero.
                rect.SetData(null);
                foreach (HeroTalent ht in data)
                {
                    if (rect.PosId == ht.PointPosition)
                    {
                        rect.SetData(ht);
                        break;
                    }
                }
                // Learned state comes from the hero's TalentPositions, whether or not the node
                // received talent data.
                if (ph.TalentPositions.Contains(rect.PosId))
                {
                    rect.SetType(CustomAssets.Scripts.ModelView.Ui.Hero.TalentType.Complete);
                }
                else
                {
                    rect.SetType(CustomAssets.Scripts.ModelView.Ui.Hero.TalentType.Normal);
                }
            }

            // A separate pass is needed because availability depends on the Complete state of
            // prerequisites, which the first pass must finish for every node. Checks look only for
            // Complete, so nodes promoted to Able in this loop do not affect the others.
            foreach (TalentRect rect in Steps)
            {

                switch (rect.GetTalentType())
                {
                    case CustomAssets.Scripts.ModelView.Ui.Hero.TalentType.Normal:
                        bool flag = true;
                        int[] frontIds = rect.GetFrontIds();
                        
                        // A node with no front ids keeps flag true, so an unlearned root of the
                        // tree becomes Able.
                        foreach (int i in frontIds)
                        {
                            TalentRect fRect = GetStepByPos(i);
                            if (fRect==null|| fRect.GetTalentType() != CustomAssets.Scripts.ModelView.Ui.Hero.TalentType.Complete)
                            {
                                flag = false;
                                break;
                            }
                        }
                        if (flag)
                        {
                            rect.SetType(CustomAssets.Scripts.ModelView.Ui.Hero.TalentType.Able);
                        }
                        // Lines leaving a node that is not learned are shown disabled, whether or
                        // not the node became Able.
                        List<TalentLine> lines=GetLineByPos(rect.PosId);
                        foreach (TalentLine line in lines)
                        {
                            line.SetAble(false);
                        }

                        break;
                    case CustomAssets.Scripts.ModelView.Ui.Hero.TalentType.Able:
                        List<TalentLine> lines2 = GetLineByPos(rect.PosId);
                        foreach (TalentLine line in lines2)
                        {
                            line.SetAble(false);
                        }

                        break;
                    case CustomAssets.Scripts.ModelView.Ui.Hero.TalentType.Complete:
                        List<TalentLine> lines3 = GetLineByPos(rect.PosId);
                        foreach (TalentLine line in lines3)
                        {
                            line.SetAble(true);
                        }

                        break;
                }
            }

        }


    }
}
