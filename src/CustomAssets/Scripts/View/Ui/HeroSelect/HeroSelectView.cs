/*
 * Lists the player's heroes in one scrolling table, followed by shard items for heroes the player
 * does not own. RefreshList runs on enable, on each hero update event and after a filter is
 * posted. It rebuilds the hero list from the current filter condition and splits the unowned-hero
 * shards into those with enough count and those without. It then sorts the heroes and tells the
 * table the combined count. The table calls back into tableCellAtIndex, which maps each index onto
 * the three lists in order: heroes, then shards with enough count, then shards below it.
 */
using System.Collections.Generic;
using System.Linq;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.UI.TableView;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.Ui.HeroSelect;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UFramework;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroSelectView : Window<HeroSelectModelView>, TableViewDataSource
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected HeroCard Card;
        [SerializeField] protected MultiTableView MultiTableView;
        [SerializeField] protected HeroFilterView HeroFilterObj;
        [SerializeField] protected Button FilterCompleteBtn;
        [SerializeField] protected Button FilterViewBgBtn;
        [SerializeField] protected Button FilterEditBtn;

        /// <summary>
        /// Heroes that passed the filter, in sorted order; they take the first table indices.
        /// </summary>
        private readonly List<ProtoHero> _currentHeroList = new List<ProtoHero>();
        /// <summary>
        /// Shards of unowned heroes whose count reaches the required amount; they follow the heroes
        /// in the table.
        /// </summary>
        private readonly List<ProtoItem> _ablelist = new List<ProtoItem>();
        /// <summary>
        /// Shards of unowned heroes below the required amount; they fill the last table indices.
        /// </summary>
        private readonly List<ProtoItem> _unablelist = new List<ProtoItem>();
        /// <summary>
        /// Current filter and sort settings; HeroFilterPost replaces the whole object with the
        /// condition the filter panel posts.
        /// </summary>
        private HeroFilterCondition _selectCondition = new HeroFilterCondition();
        private int _currentSortIndex = 0;


        /// <summary>
        /// Left empty; this view rebuilds through RefreshList, driven by events.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
        }

        #region life cycle

        private void OnEnable()
        {
            // The static events are added here and removed in OnDisable, so only an enabled view
            // rebuilds; the list is also rebuilt each time the view is enabled.
            EventHelper.HeroUpdate += HeroUpdate;
            HeroFilterView.HeroFilterPost += HeroFilterPost;
            RefreshList();
        }

        private void OnDisable()
        {
            EventHelper.HeroUpdate -= HeroUpdate;
            HeroFilterView.HeroFilterPost -= HeroFilterPost;
        }

        private void HeroUpdate()
        {
            RefreshList();
        }

        private void Start()
        {
            // Listeners are added once in Start; the complete button and the panel background both
            // close the filter panel.
            BackBtn.onClick.AddListener(OnBackClick);
            FilterCompleteBtn.onClick.AddListener(OnFilterCompleteClick);
            FilterViewBgBtn.onClick.AddListener(OnFilterCompleteClick);
            FilterEditBtn.onClick.AddListener(OnFilterEditClick);
        }

        #endregion

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone, null);
        }

        private void FilterHero(RepeatedField<ProtoHero> phlist)
        {
            // Cleared first, so each early return below leaves the hero section empty.
            _currentHeroList.Clear();

            if (_selectCondition == null)
            {
                return;
            }

            if (_selectCondition.isShowHero == false)
            {
                return;
            }

            // When neither selectAll nor the dirty flag is set, no heroes are shown.
            if (_selectCondition.selectAll == false && _selectCondition.IsDirtySelectAll == false)
            {
                return;
            }

            // selectAll without the dirty flag keeps every hero that has a config entry and
            // ignores the star and weapon lists.
            if ((_selectCondition.selectAll) && _selectCondition.IsDirtySelectAll == false)
            {
                foreach (var ph in phlist)
                {
                    var hd = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ph.TypeId);

                    if (hd == null)
                    {
                        continue;
                    }

                    _currentHeroList.Add(ph);
                }
            }
            else
            {
                // Otherwise, which includes every case where the dirty flag is set, a hero must
                // have a listed star and at least one config weapon type in the weapon list. For
                // example, a star 3 hero with weapon types 1 and 4 passes with starList {3} and a
                // weaponTypeList that contains 4.
                var rarelist = new List<ProtoHero>();

                foreach (var ph in phlist)
                {
                    if (_selectCondition.starList.Any(v => ph.Star == v))
                    {
                        rarelist.Add(ph);
                    }
                }

                foreach (var ph in rarelist)
                {
                    var hd = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ph.TypeId);

                    if (hd == null)
                    {
                        continue;
                    }

                    foreach (var wType in hd.WeaponType)
                    {
                        if (_selectCondition.weaponTypeList.Any(v => wType == (int)v))
                        {
                            _currentHeroList.Add(ph);
                            // The break stops a hero from being added once for each matching
                            // weapon type.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Comparer for List.Sort that uses only the first entry of orderList. Codes 1/-1 compare
        /// level ascending/descending, 2/-2 compare star, and 3/-3 compare config Rare. A tie or
        /// any other code falls back to config Sort, higher first. For example, with -1, a level 5
        /// hero against a level 3 hero returns -1, so the level 5 hero comes first.
        /// </summary>
        private int SortPh(ProtoHero a, ProtoHero b)
        {
            // An empty order list makes every pair compare equal, so no order is imposed.
            if (_selectCondition.orderList.Count == 0)
            {
                return 0;
            }

            // A null a sorts before a non-null b, and two nulls compare equal.
            if (a == null)
            {
                if (b == null)
                {
                    return 0;
                }

                return -1;
            }

            var si = _selectCondition.orderList[0];

            var hda = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(a.TypeId);
            var hdb = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(b.TypeId);

            switch (si)
            {
                case 1:
                    if (a.Level < b.Level)
                    {
                        return -1;
                    }

                    if (a.Level > b.Level)
                    {
                        return 1;
                    }

                    break;
                case -1:
                    if (a.Level < b.Level)
                    {
                        return 1;
                    }

                    if (a.Level > b.Level)
                    {
                        return -1;
                    }

                    break;

                case 2:
                    if (a.Star < b.Star)
                    {
                        return -1;
                    }

                    if (a.Star > b.Star)
                    {
                        return 1;
                    }

                    break;
                case -2:
                    if (a.Star > b.Star)
                    {
                        return -1;
                    }

                    if (a.Star < b.Star)
                    {
                        return 1;
                    }

                    break;
                case 3:
                    if (hda.Rare < hdb.Rare)
                    {
                        return -1;
                    }

                    if (hda.Rare > hdb.Rare)
                    {
                        return 1;
                    }

                    break;
                case -3:
                    if (hda.Rare > hdb.Rare)
                    {
                        return -1;
                    }

                    if (hda.Rare < hdb.Rare)
                    {
                        return 1;
                    }

                    break;
                default:
                    break;
            }

            // Tiebreak: a larger config Sort value places the hero earlier.
            var hdac = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(a.TypeId);
            var hdbc = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(b.TypeId);

            if (hdac.Sort > hdbc.Sort)
            {
                return -1;
            }

            if (hdac.Sort < hdbc.Sort)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Fills the two shard lists from the player's hero shard items. Any shard whose item
        /// config Param1 equals the TypeId of an owned hero is skipped. Each remaining shard's
        /// count is checked against the GetNeed of the star entry for its hero's StarMin: with
        /// GetNeed 30, a count of 30 goes to _ablelist and a count of 29 to _unablelist.
        /// </summary>
        private void FilterFragment(RepeatedField<ProtoHero> phlist)
        {
            // Cleared first, so a hidden fragment section or an early return leaves both lists
            // empty.
            _ablelist.Clear();
            _unablelist.Clear();

            if (_selectCondition == null)
            {
                return;
            }

            if (_selectCondition.isShowFragment == false)
            {
                return;
            }

            var hsilist = PlayerModel.PlayerData.GetItemByBehavier(ItemBehavior.HeroShardItem);
            var hsnotuse = new List<ProtoItem>();

            foreach (var hsi in hsilist)
            {
                var isUse = false;

                foreach (var ph in phlist)
                {
                    // Param1 of the shard's item config is read as a hero type id.
                    var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(hsi.ItemId);

                    if (ph.TypeId == item.Param1)
                    {
                        isUse = true;
                        break;
                    }
                }

                if (isUse != true)
                {
                    hsnotuse.Add(hsi);
                }
            }

            foreach (var hs in hsnotuse)
            {
                var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(hs.ItemId);
                // The lookups chain from item config to hero config to star attribute.
                var hd = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(item.Param1);
                var star = GdsManager.Instance.GetGds<GdsStarAttribute>().GetItemById(hd.StarMin);

                if (hs.Count >= star.GetNeed)
                {
                    _ablelist.Add(hs);
                }
                else
                {
                    _unablelist.Add(hs);
                }
            }
        }

        private void RefreshList()
        {
            // Both filters get the same hero data, so shards are matched against every owned hero
            // and not only the filtered ones.
            var phlist = PlayerModel.PlayerData.HeroData;

            FilterHero(phlist);
            FilterFragment(phlist);
            UpdateHero();
        }

        private void UpdateHero()
        {
            // Only heroes are sorted; shards keep the order that player data returned.
            _currentHeroList.Sort(SortPh);

            // The row count is the sum of all three lists, which matches the index ranges in
            // tableCellAtIndex.
            MultiTableView.UpdateTable(this, Card.gameObject, _currentHeroList.Count
                + _ablelist.Count + _unablelist.Count);
        }

        public Vector2 tableCellSizeForIndex(TableView table, int idx)
        {
            // Every cell gets the same fixed size, whatever its index.
            return new Vector2(328, 404);
        }

        /// <summary>
        /// Maps idx onto the three lists in sequence. With 3 heroes, 2 shards with enough count and
        /// 1 below it, indexes 0 to 2 are heroes, 3 and 4 are _ablelist[0] and [1], and 5 is
        /// _unablelist[0].
        /// </summary>
        public TableViewItem tableCellAtIndex(TableView table, int idx)
        {
            var cell = table.FreeCell(idx);
            var card = (HeroCard)cell;

            // A null cell is returned without data.
            if (card != null)
            {
                if (idx < _currentHeroList.Count)
                {
                    card.SetData(_currentHeroList[idx]);
                }
                else if (idx >= _currentHeroList.Count && idx < (_currentHeroList.Count + _ablelist.Count))
                {
                    card.SetData(_ablelist[idx - _currentHeroList.Count]);
                }
                else if (idx >= (_currentHeroList.Count + _ablelist.Count)
                         && idx < (_currentHeroList.Count + _ablelist.Count + _unablelist.Count))
                {
                    card.SetData(_unablelist[idx - _currentHeroList.Count - _ablelist.Count]);
                }
            }

            return cell;
        }

        #region filter

        /// <summary>
        /// Opens the filter panel with the current condition and swaps the edit button for the
        /// complete button.
        /// </summary>
        private void OnFilterEditClick()
        {
            HeroFilterObj.gameObject.SetActive(true);
            HeroFilterObj.SetData(_selectCondition);
            FilterCompleteBtn.gameObject.SetActive(true);
            FilterEditBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Closes the panel and restores the edit button; the condition changes only through
        /// HeroFilterPost.
        /// </summary>
        private void OnFilterCompleteClick()
        {
            HeroFilterObj.gameObject.SetActive(false);
            FilterCompleteBtn.gameObject.SetActive(false);
            FilterEditBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// Takes the posted condition, closes the panel and rebuilds the list.
        /// </summary>
        private void HeroFilterPost(HeroFilterCondition info)
        {
            _selectCondition = info;
            OnFilterCompleteClick();
            HeroUpdate();
        }


        #endregion
    }
}
