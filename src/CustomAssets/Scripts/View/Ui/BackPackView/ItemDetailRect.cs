/*
 * Picks the detail panel for a backpack entry. The shared ItemCommData block is filled for every
 * entry. The RewardType then decides which one of the item, weapon or plain text panels is shown
 * and filled, while the other two are hidden. Every panel reference is null-checked, so a prefab
 * may leave any of them out.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.BackPack;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui.WeaponSelectView;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView {
    public class ItemDetailRect : MonoBehaviour {
        [SerializeField]
        protected ItemDetailItemRect ItemRect;
        [SerializeField]
        protected WeaponPropPartView WeaponRect;
        [SerializeField]
        protected ItemDetailNormalRect NormalRect;
        //公共部分.
        [Tooltip("道具公共属性")]
        [SerializeField]
        protected ItemRectForDetail ItemCommData = null;

        public void SetData(WeaponInfo wi) {
            
        }

        /// <summary>
        /// Types other than Item, Weapon and OutBuilding change no panel, so whatever was visible
        /// for the previous entry stays shown.
        /// </summary>
        public void SetData(ItemAgent data) {
            if (ItemCommData != null) {
                ItemCommData.SetData(data);
            }
            switch (data.Type) {
                case RewardType.Item:
                    if (NormalRect != null) {
                        NormalRect.gameObject.SetActive(false);
                    }
                    if (ItemRect != null) {
                        ItemRect.gameObject.SetActive(true);
                        ItemRect.SetData(data.ItemData);
                    }
                    if (WeaponRect != null) {
                        WeaponRect.gameObject.SetActive(false);
                    }
                    break;
                case RewardType.Weapon:
                    if (NormalRect != null) {
                        NormalRect.gameObject.SetActive(false);
                    }
                    if (ItemRect != null) {
                        ItemRect.gameObject.SetActive(false);
                    }
                    if (WeaponRect != null) {
                        WeaponRect.gameObject.SetActive(true);
                        WeaponRect.SetData(data.WeaponData);
                    }
                    break;
                case RewardType.OutBuilding:
                    if (NormalRect != null) {
                        NormalRect.gameObject.SetActive(true);
                    }
                    if (ItemRect != null) {
                        ItemRect.gameObject.SetActive(false);
                    }
                    if (WeaponRect != null) {
                        WeaponRect.gameObject.SetActive(false);
                    }

                    // Outbuildings have no panel of their own. The config entry found by ConfigId
                    // supplies the localization keys for the name and description shown in the
                    // plain panel.
                    Outbuildings ob = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(data.OutBuildingData.ConfigId);

                    if (NormalRect != null) {
                        NormalRect.SetText(LangUtil.GetString(ob.Name), LangUtil.GetString(ob.Description));
                    }
                    break;
            }
        }
    }
}
