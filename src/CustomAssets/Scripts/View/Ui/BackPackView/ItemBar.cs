/*
 * Renders one row of a scrolling backpack grid: UpdateContent tags each ItemRect slot with this
 * row's dataIndex and its column, then fills the slots from the row's ItemAgent list. Every
 * enabled row listens to the static ItemRect.ItemClick event, so a click in any row updates each
 * row's stored selection and highlights only the clicked slot.
 */
namespace CustomAssets.Scripts.View.Ui.BackPackView {
    using System.Collections.Generic;
    using Assets.CustomAssets.Scripts.Foundation.UI.ScrollRect;
    using Assets.CustomAssets.Scripts.Model.BackPack;
    using Com.Albetro.Cod.Protocol;
    using UnityEngine;

    public class ItemBar : BaseCell<List<ItemAgent>> {
        public static int NumLineBackPackView = 5;

        [SerializeField]
        protected ItemRect[] Items;

        private int _currentselectline;
        private int _currentselectindex;

        public ItemBar() {
        }

        public void SetLine(int line) {
            for (var i = 0; i < this.Items.Length; i++) {
                this.Items[i].SetIndex(line, i);
            }
        }

        public void SetDatas(List<ItemAgent> ids) {
            for (var i = 0; i < this.Items.Length; i++) {
                if (ids.Count > i) {
                    if (!this.Items[i].gameObject.activeInHierarchy) {
                        this.Items[i].gameObject.SetActive(true);
                    }

                    this.Items[i].SetData(ids[i]);
                }
                else {
                    if (this.Items[i].gameObject.activeInHierarchy) {
                        this.Items[i].gameObject.SetActive(false);
                    }

                    this.Items[i].SetData((ProtoItem) null);
                }

                this.GetItemByIndex(i).SetSelect(this.dataIndex == this._currentselectline && this._currentselectindex == i);
            }
        }

        public ItemRect GetItemByIndex(int index) {
            return this.Items[index];
        }

        public override void UpdateContent(List<ItemAgent> item) {
            this.SetLine(this.dataIndex);
            this.SetDatas(item);
        }

        protected override void OnEnable() {
            base.OnEnable();
            ItemRect.ItemClick += this.ItemClick;
        }

        protected override void OnDisable() {
            base.OnDisable();
            ItemRect.ItemClick -= this.ItemClick;
        }

        private void ItemClick(int line, int index, ItemAgent data) {
            for (int i = 0; i < this.Items.Length; i++) {
                var itemRect = this.GetItemByIndex(i);
                itemRect.SetSelect(this.dataIndex == line && index == i);
            }

            this._currentselectline = line;
            this._currentselectindex = index;
        }
    }
}
