/*
 * Draws one backpack slot for an ItemAgent, which wraps an item, a weapon or an outbuilding. The
 * type-specific SetData overloads set the rarity frame, icon, count badge, new marker and corner
 * text from config lookups. The slot learns its grid position from SetIndex. A click clears the
 * new flag, redraws the slot and raises the static ItemClick event with that position, so rows can
 * move the highlight. An optional toggle supports bulk selection: static events show or hide it by
 * reward type and tick it by rarity, and each change is reported through CheckBoxClick.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.BackPack;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView {
    public class ItemRect : MonoBehaviour {
        /// <summary>
        /// Static events shared by all slots: ItemClick carries line, index and data; CheckBoxClick
        /// carries data and toggle state; CheckBoxRareTypeClick carries a rarity (-1 for any), the
        /// new state and the reward type as an int.
        /// </summary>
        public static Action<int, int, ItemAgent> ItemClick;
        public static Action<ItemAgent,bool> CheckBoxClick;
        public static Action<int, bool, int> CheckBoxRareTypeClick; 

        [SerializeField]
        protected Image RareBoard;
        [SerializeField]
        protected Image RareTextBoard;
        [SerializeField]
        protected Image SelectImg;
        [SerializeField]
        protected Image NewImg;
        [SerializeField]
        protected Image GoodsImg;
        [SerializeField]
        protected Text NumText;
        [SerializeField]
        protected Text CountText;
        [SerializeField]
        protected Button Btn;
        [SerializeField]
        protected GameObject Box;
        [SerializeField]
        protected Toggle CheckBox;

        /// <summary>
        /// Grid position set by SetIndex; both default to 0.
        /// </summary>
        private int _line;
        private int _index;

        //data
        private ItemAgent _currentData;

        private void Start() {
            if (Btn != null) {
                Btn.onClick.AddListener(OnBtnClick);
            }

            if (_line == 0 && _index == 0) {
                OnBtnClick();
            }

            if (_currentData != null && _currentData.ItemData !=null) {
                transform.name = _currentData.ItemData.Id.ToString();
            }

            
        }

        /// <summary>
        /// Both events are subscribed only when a CheckBox exists, which is why ShowCheckBox and
        /// SetCheckBox use it without a null check; OnDisable undoes each subscription.
        /// </summary>
        private void OnEnable() {
            if (CheckBox != null) {
                EventHelper.BackPackCheckBoxAction += ShowCheckBox;
            }

            if (CheckBox != null) {
                CheckBoxRareTypeClick += SetCheckBox;
            }

            if (CheckBox != null) {
                CheckBox.onValueChanged.AddListener(OnToggleChanged);
            }
        }

        private void OnDisable() {
            if (CheckBox != null) {
                EventHelper.BackPackCheckBoxAction -= ShowCheckBox;
            }

            if (CheckBox != null) {
                CheckBoxRareTypeClick -= SetCheckBox;
            }

            if (CheckBox != null) {
                CheckBox.onValueChanged.RemoveListener(OnToggleChanged);
            }
        }

        /// <summary>
        /// Clicking a new entry clears its IsNew flag and redraws the slot to hide the marker. An
        /// empty slot or an unknown type returns before ItemClick is raised, so those clicks never
        /// move the selection.
        /// </summary>
        private void OnBtnClick() {
            if (_currentData == null) {
                return;
            }

            switch (_currentData.Type) {
                case RewardType.Item:
                    if (_currentData.ItemData.IsNew == 1) {
                        _currentData.ItemData.IsNew = 0;
                        SetData(_currentData.ItemData);
                    }
                    break;
                case RewardType.Weapon:
                    if (_currentData.WeaponData.IsNew == 1) {
                        _currentData.WeaponData.IsNew = 0;
                        SetData(_currentData.WeaponData);
                    }
                    break;
                case RewardType.OutBuilding:
                    if (_currentData.OutBuildingData.IsNew == 1) {
                        _currentData.OutBuildingData.IsNew = 0;
                        SetData(_currentData.OutBuildingData);
                    }
                    break;
                default:
                    return;
            }
            Utility.SafePostEvent(ItemClick, _line, _index, _currentData);
        }

        public void SetIndex(int line, int index) {
            _line = line;
            _index = index;
        }

        /// <summary>
        /// The agent is stored before drawing because SetData(WeaponInfo) reads the weapon back
        /// from it. Types outside the three cases are stored but not drawn.
        /// </summary>
        public void SetData(ItemAgent ia) {
            _currentData = ia;
            switch (ia.Type) {
                case RewardType.Item:
                    SetData(ia.ItemData);
                    break;
                case RewardType.Weapon:
                    SetData(ia.WeaponData);
                    break;
                case RewardType.OutBuilding:
                    SetData(ia.OutBuildingData);
                    break;
            }
        }

        /// <summary>
        /// Outbuildings always show as a single unit, so the count badge is hidden; a null value
        /// hides the whole Box.
        /// </summary>
        public virtual void SetData(OutBuildingInfo obi) {
            if (obi == null) {
                if (Box != null) {
                    Box.SetActive(false);
                }
            }
            else {
                if (Box != null) {
                    Box.SetActive(true);
                }
                SetNum(1);
                SetNew(obi.IsNew == 1);
                var data = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(obi.ConfigId);
                if (Box != null) {
                    Box.SetActive(true);
                }
                if (RareBoard != null) {
                    RareBoard.sprite = CODUtil.GetSpriteByRare(data.Rare);
                }
                if (GoodsImg != null) {
                    GoodsImg.sprite = CODUtil.GetAncillarySpriteByName(data.Icon);
                }
                if (CountText != null) {
                    CountText.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// The drawing itself uses _currentData.WeaponData, not wi, so the weapon must already be
        /// in the stored agent, which SetData(ItemAgent) ensures.
        /// </summary>
        public virtual void SetData(WeaponInfo wi) {
            if (wi == null) {
                if (Box != null) {
                    Box.SetActive(false);
                }
            } else {
                if (Box != null) {
                    Box.SetActive(true);
                }
                SetNum(1);
                SetNew(wi.IsNew == 1);

                SetWeaponData();
            }
        }

        /// <summary>
        /// Null hides the Box; otherwise the count, the new marker and the config-driven look from
        /// SetItemId are applied.
        /// </summary>
        public virtual void SetData(ProtoItem item) {
            if (item == null) {
                if (Box != null) {
                    Box.SetActive(false);
                }
            } else {
                if (Box != null) {
                    Box.SetActive(true);
                }
                SetNum(item.Count);
                SetNew(item.IsNew == 1);
                
                SetItemId(item.ItemId);
                
            }
        }

        /// <summary>
        /// Both getters read the stored agent and rely on SetData(ItemAgent) having run.
        /// </summary>
        public ProtoItem GetData() {
            return _currentData.ItemData;
        }

        public WeaponInfo GetWeapon() {
            return _currentData.WeaponData;
        }

        public int GetIndex() {
            return _index;
        }

        public void SetNew(bool value) {
            if (NewImg != null) {
                NewImg.gameObject.SetActive(value);
            }
        }

        public void SetSelect(bool value) {
            if (SelectImg != null) {
                SelectImg.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Writes the number with culture group separators, e.g. 1500 as 1,500 in en-US. A count of
        /// 1 hides the badge's parent, more than 1 shows it, and 0 or less leaves its visibility as
        /// it was.
        /// </summary>
        public void SetNum(int num) {
            if (NumText != null) {
                NumText.text = num.ToString("n0");
            }
            if (num == 1) {
                SetNumShow(false);
            }
            else if (num > 1) {
                SetNumShow(true);
            }
        }

        /// <summary>
        /// Adds an x prefix, e.g. 20 becomes x20, and leaves the badge's visibility alone.
        /// </summary>
        public void SetRewardNum(int num) {
            if (NumText != null) {
                NumText.text = String.Format("x{0:n0}",num);
            }
        }

        private void SetNumShow(bool value) {
            if (NumText != null) {
                NumText.transform.parent.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// An unknown id is logged and returns after showing the Box, so the previous icon and
        /// frame stay. Behavior must be an ItemBehavior name, because Enum.Parse throws on any
        /// other non-empty string.
        /// </summary>
        public void SetItemId(int id) {
            if (Box != null) {
                Box.SetActive(true);
            }
            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(id);
            if (item == null) {
                EDebug.Log("no item id =" + id, false);
                return;
            }
            if (RareBoard != null) {
                RareBoard.sprite = CODUtil.GetSpriteByRare(item.Rare);
            }

            if (!string.IsNullOrEmpty(item.Behavior)) {
                switch ((ItemBehavior)Enum.Parse(typeof(ItemBehavior), item.Behavior)) {
                    case ItemBehavior.ExpItem:
                        CountText.text = CODUtil.ResourceCountToString(item.Param2);
                        break;
                    // A Param2 of 1 means Param3 is a duration; any other value shows Param3 as a
                    // percentage, e.g. 20 as +20%.
                    case ItemBehavior.SpeedItem:
                        if (item.Param2 == 1) {
                            if (CountText != null) {
                                CountText.text = CODUtil.SpeedTimeToString(item.Param3);
                            }
                        }
                        else {
                            if (CountText != null) {
                                CountText.text = $"+{item.Param3}%";
                            }
                        }
                        break;
                    case ItemBehavior.ResourceItem:
                        if (CountText != null) {
                            CountText.text = CODUtil.ResourceCountToString(item.Param2);
                        }
                        break;
                    default:
                        if (CountText != null) {
                            CountText.text = string.Empty;
                        }
                        break;
                }
            }
            else if (CountText != null) {
                CountText.text = string.Empty;
            }
            if (CountText != null) {
                CountText.color = CODUtil.GetColorByRare(item.Rare);
            }
            if (GoodsImg != null) {
                GoodsImg.sprite = CODUtil.GetItemSpriteByName(item.Icon);
            }
        }

        /// <summary>
        /// Hero entries reuse the weapon sprite lookup for their icon and show no corner text.
        /// </summary>
        public void SetHeroListId(int id) {
            var item = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(id);
            if (Box != null) {
                Box.SetActive(true);
            }
            if (RareBoard != null) {
                RareBoard.sprite = CODUtil.GetSpriteByRare(item.Rare);
            }
            if (CountText != null) {
                CountText.text = string.Empty;
            }
            if (GoodsImg != null) {
                GoodsImg.sprite = CODUtil.GetWeaponSpriteByName(item.Icon);
            }
        }

        public void SetWeaponData(int rare, string iconName) {
            if (Box != null) {
                Box.SetActive(true);
            }
            if (RareBoard != null) {
                RareBoard.sprite = CODUtil.GetSpriteByRare(rare);
            }
            if (CountText != null) {
                CountText.text = string.Empty;
            }

            if (GoodsImg != null) {
                GoodsImg.sprite = CODUtil.GetWeaponSpriteByName(iconName);
            }
        }

        /// <summary>
        /// Current quality decides both the frame and the text color. An upgrade level above 0
        /// shows as, e.g., +3. A missing weapon or basic config leaves the slot as it was.
        /// </summary>
        public void SetWeaponData() {
            if (_currentData == null||_currentData.WeaponData == null) {
                return;
            }

            var data = _currentData.WeaponData.getWeaponBasic();

            if (data == null) {
                return;
            }

            var rare = _currentData.WeaponData.getCurrentQuality();
            if (Box != null) {
                Box.SetActive(true);
            }
            if (RareBoard != null) {
                RareBoard.sprite = CODUtil.GetSpriteByRare(rare);
            }
            if (CountText != null) {
                if (_currentData.WeaponData.WeaponLevel > 0) {
                    CountText.text = $"+{_currentData.WeaponData.WeaponLevel}";
                }
                else {
                    CountText.text = string.Empty;
                }
            }
            if (CountText != null) {
                CountText.color = CODUtil.GetColorByRare(rare);
            }
            if (GoodsImg != null) {
                GoodsImg.sprite = CODUtil.GetWeaponSpriteByName(data.IconName);
            }
        }

        /// <summary>
        /// A type of -1 applies to every slot; otherwise only slots whose RewardType as an int
        /// equals type change. Slots without data ignore the call.
        /// </summary>
        private void ShowCheckBox(bool show, int type = -1) {
            if (_currentData == null) {
                return;
            }

            if (type == -1) {
                CheckBox.gameObject.SetActive(show);
                return;
            }

            if ((int) _currentData.Type == type) {
                CheckBox.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// Only slots of the given type react. A rarity of -1 ticks all of them, while for type 3
        /// only weapons whose current quality equals rareType are ticked. Other types with a
        /// specific rarity are ignored.
        /// </summary>
        private void SetCheckBox(int rareType, bool ison, int type) {
            if (_currentData == null || (int) _currentData.Type != type) {
                return;
            }
            if (rareType == -1) {
                SetCheckBox(ison);
                return;
            }

            switch (type) {
                case 3:
                    if (rareType == _currentData.WeaponData.getCurrentQuality()) {
                        SetCheckBox(ison);
                    }
                    break;
                default:
                    return;
            }

        }

        /// <summary>
        /// Hidden or inactive toggles are skipped. Setting isOn to a new value makes the Toggle
        /// raise onValueChanged, so OnToggleChanged runs and each bulk change is also reported
        /// through CheckBoxClick.
        /// </summary>
        private void SetCheckBox(bool ison) {
            if (CheckBox == null || !CheckBox.IsActive()) {
                return;
            }

            CheckBox.isOn = ison;
        }

        /// <summary>
        /// Every change of an active toggle, whether by the user or by SetCheckBox, posts
        /// CheckBoxClick with the slot's data.
        /// </summary>
        public void OnToggleChanged(bool ison) {
            if (CheckBox == null || !CheckBox.IsActive()) {
                return;
            }

            SetCheckBox(ison);
            Utility.SafePostEvent(CheckBoxClick, _currentData, ison);
        }

    }
}
