/*
 * Shows one resource's current and maximum amounts and lists the backpack items tied to that
 * resource. Each tap on Use spends one of the chosen item. Refresh rebuilds everything from the
 * player's data and clears the choice. It also runs on every item update, so after a use the
 * amounts redraw and nothing is chosen until the player taps an item again. OnItemClick finds the
 * tapped row by the index given to it when the row was built.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.BackPack;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui.BackPackView;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    /// <summary>
    /// Window for one resource: how much the player holds against the storage, and the items that
    /// add to it; the chosen item, at first the first one, is used one at a time.
    /// </summary>
    public class ResourceView : Window<ResourceModelView>
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected ResourceBarItem Bar;
        [SerializeField]
        protected ScrollRect Scroll;
        [SerializeField]
        protected ItemRect Rect;
        [SerializeField]
        protected Button UseBtn;

        /// <summary>
        /// The rows built by the last Refresh, in the same order as the indexes passed to SetIndex.
        /// </summary>
        private readonly List<ItemRect> _list = new List<ItemRect>();
        private ProtoItem _selected;

        protected void OnEnable()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            UseBtn.onClick.AddListener(OnUseClick);
            // ItemClick and ItemUpdate are static events, so the handlers are removed on disable
            // to stop a hidden window from reacting.
            ItemRect.ItemClick += OnItemClick;
            EventHelper.ItemUpdate += OnItemUpdate;
        }

        protected void OnDisable()
        {
            BackBtn.onClick.RemoveListener(OnBackClick);
            UseBtn.onClick.RemoveListener(OnUseClick);
            ItemRect.ItemClick -= OnItemClick;
            EventHelper.ItemUpdate -= OnItemUpdate;
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            var type = ModelView.CurrentShowType;
            Bar.SetMaxAndCurrentValue(PlayerModel.PlayerData.GetAllResourceByResourceType(type), PlayerModel.PlayerData.GetMaxResourceByResouceType(type), type);
            foreach (var rect in _list)
            {
                Destroy(rect.gameObject);
            }
            _list.Clear();
            // The choice is dropped along with the rows, so Use does nothing until the player taps
            // a new row.
            _selected = null;
            foreach (var item in PlayerModel.PlayerData.GetItemByResourceType(type))
            {
                var rect = Utility.AddChildAsLastSibling(Rect, Scroll.content);
                rect.SetData(new ItemAgent { ItemData = item, Type = RewardType.Item });
                // The index is the list count before Add, so it equals the row's position in
                // _list.
                rect.SetIndex(0, _list.Count);
                _list.Add(rect);
            }
        }

        private void OnItemUpdate()
        {
            Refresh();
        }

        private void OnItemClick(int line, int index, ItemAgent item)
        {
            foreach (var rect in _list)
            {
                // Every row is cleared first, so only the tapped row shows as selected.
                rect.SetSelect(false);
            }
            _list[index].SetSelect(true);
            _selected = item.ItemData;
        }

        private void OnUseClick()
        {
            // With no row chosen, as right after any Refresh, the tap does nothing.
            if (_selected != null)
            {
                RequestNetManager.UseItem(_selected.Id, 1);
            }
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }
    }
}
