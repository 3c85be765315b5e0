/*
 * Shows the use panel for a backpack item. SetData looks the item up in the item config. Resource
 * items show the player's current stock of that resource, and usable items get a quantity slider,
 * plus and minus buttons and a use button. Moving the slider refreshes the count label and the
 * predicted stock. The use button sends the item id and the slider value through
 * RequestNetManager.UseItem. OnValueChange reads the item and resource values that SetData caches,
 * so the stock figures only make sense after SetData has run.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView {
    using System;

    public class ItemDetailItemRect : MonoBehaviour {

        [SerializeField]
        protected Text NameTxt;
        [SerializeField]
        protected Text DetailTxt;
		[SerializeField]
        protected Text PercentTxt;
        [SerializeField]
        protected Button JianBtn;
        [SerializeField]
        protected Button JiaBtn;
        [SerializeField]
        protected Slider Bar;
        [SerializeField]
        protected Button UsdBtn;
        [SerializeField]
        protected Text StorageTxt;
        [SerializeField]
        protected Image StorageImg;
        [SerializeField]
        protected Text StorageNum;

        /// <summary>
        /// Set only for resource items; null tells OnValueChange to skip the stock preview.
        /// </summary>
        private Item _currentItem;
        private long _currentresource;
        private ProtoItem _currentItemData;
        private long _currentmaxresource;

        private void Start() {
            JianBtn.onClick.AddListener(OnJianClick);
            JiaBtn.onClick.AddListener(OnJiaClick);
            UsdBtn.onClick.AddListener(OnUseClick);
            Bar.minValue = 1;
            Bar.onValueChanged.AddListener(OnValueChange);
        }

        /// <summary>
        /// Shows the chosen count in orange. For resource items it also shows current stock plus
        /// Param2 per unit; e.g. 1000 in stock, Param2 500 and a value of 3 show the text for 2500.
        /// If the localized format string throws, a fixed English line is shown instead.
        /// </summary>
        private void OnValueChange(float arg0) {
            PercentTxt.text = "<color=#ff7800>" + ((int)arg0).ToString("n0") + "</color>";

            if (_currentItem != null) {
                StorageNum.text = CODUtil.ResourceCountToString((int)(_currentresource + (_currentItem.Param2 * arg0)));
                if (StorageTxt != null) {
                    try {
                        StorageTxt.text = string.Format(LangUtil.GetString("UI_Bag_Text_GetRes"), CODUtil.GetResourceNameByType((ResourceType)_currentItem.Param1), string.Empty);
                    }
                    catch (Exception) {
                        StorageTxt.text = "After use you can get:";
                    }
                }
            }
        }

        /// <summary>
        /// The slider clamps to its min and max, so repeated presses stop at the ends of the range.
        /// </summary>
        private void OnJiaClick() {
            if (Bar.interactable) {
                Bar.value = Bar.value + 1;
            }
        }

        private void OnUseClick() {
            if (_currentItemData == null) {
                return;
            }

            RequestNetManager.UseItem(_currentItemData.Id, (int)Bar.value);
        }

        private void OnJianClick() {
            if (Bar.interactable) {
                Bar.value = Bar.value - 1;
            }
        }

        public void SetData(ProtoItem data) {
            _currentItemData = data;
            var itempd = GdsManager.Instance.GetGds<GdsItem>();
            var item = itempd.GetItemById(_currentItemData.ItemId);
            // Behavior is compared with the enum name as a string. Param1 picks the resource type
            // for the icon and the stock figures; values other than 1, 2 or 3 keep the figures
            // from the previous item.
            if (item.Behavior == ItemBehavior.ResourceItem.ToString()) {
                _currentItem = item;
                StorageImg.gameObject.SetActive(true);
                StorageTxt.gameObject.SetActive(true);
                StorageNum.gameObject.SetActive(true);
                StorageImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(CODUtil.GetResIconByType((ResourceType)item.Param1));

                switch (_currentItem.Param1) {
                    case 1:
                        _currentresource = PlayerModel.PlayerData.Can;
                        _currentmaxresource = PlayerModel.PlayerData.CanMax;
                        break;
                    case 2:
                        _currentresource = PlayerModel.PlayerData.Steel;
                        _currentmaxresource = PlayerModel.PlayerData.SteelMax;
                        break;
                    case 3:
                        _currentresource = PlayerModel.PlayerData.Oil;
                        _currentmaxresource = PlayerModel.PlayerData.OilMax;
                        break;
                }
            }
            else {
                _currentItem = null;
                StorageImg.gameObject.SetActive(false);
                StorageTxt.gameObject.SetActive(false);
                StorageNum.gameObject.SetActive(false);
            }

            switch (item.Function) {
                case 1://可用
                    UsdBtn.gameObject.SetActive(true);
                    Bar.gameObject.SetActive(true);
                    JiaBtn.gameObject.SetActive(true);
                    JianBtn.gameObject.SetActive(true);

                    // A stack of one cannot be adjusted: the minimum drops to 0 and the slider is
                    // locked.
                    if (_currentItemData.Count == 1) {
                        Bar.minValue = 0;
                        Bar.interactable = false;
                    }
                    else {
                        Bar.interactable = true;
                    }

                    Bar.maxValue = _currentItemData.Count;
                    Bar.value = _currentItemData.Count > 0 ? _currentItemData.Count : 1;

                    // Called directly because Unity's Slider does not raise onValueChanged when
                    // the value is set to what it already holds, so the labels would otherwise
                    // stay stale.
                    OnValueChange(Bar.value);
                    break;
                case 0:
                case 2:
                case 3:
                default:
                    // Any Function other than 1 hides the quantity controls and clears the count
                    // label.
                    UsdBtn.gameObject.SetActive(false);
                    Bar.gameObject.SetActive(false);
                    JiaBtn.gameObject.SetActive(false);
                    JianBtn.gameObject.SetActive(false);
                    PercentTxt.text = string.Empty;
                    break;
            }
        }
    }
}
