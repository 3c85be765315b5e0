using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Formation
{
    /// <summary>
    /// A hero card of the formation screen's list. Dragging it onto the board places the hero; a
    /// selected card stands for a hero already on the board.
    /// </summary>
    public class FormationRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public static Action<ProtoHero> OnHeroCellDragBegin;
        public static Action OnHeroCellDragEnd;

        [SerializeField] protected Text HeroName;
        [SerializeField] protected Text SoldierCount;

        private bool _select;

        public ProtoHero Ph { get; private set; }

        public void SetData(ProtoHero ph)
        {
            Ph = ph;
            HeroName.text = LangUtil.GetString(GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ph.TypeId).Name);
            SoldierCount.text = ph.ArmsNum + "/" + GetMaxSoldier();
        }

        public bool GetSelect()
        {
            return _select;
        }

        public void SetSelect(bool select)
        {
            _select = select;
        }

        public bool HaveSoldier()
        {
            return Ph.ArmsNum > 0;
        }

        public bool HaveFullSoldier()
        {
            return Ph.ArmsNum >= GetMaxSoldier();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Utility.SafePostEvent(OnHeroCellDragBegin, Ph);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Utility.SafePostEvent(OnHeroCellDragEnd);
        }

        // The hero's rank holds the troops it leads, each soldier taking its arms' population.
        private int GetMaxSoldier()
        {
            var rank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(Ph.Rank);
            var arms = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(Ph.ArmsId);
            return rank == null || arms == null ? 0 : rank.Troops / arms.PopulationCost;
        }
    }
}
