/*
 * Stores the weapon for a detail panel and writes its localized base name; a null weapon is stored
 * and leaves the name text as it was.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using CustomAssets.Scripts.View.Ui.WeaponSelectView;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView {
    public class ItemDetailWeaponRect : MonoBehaviour {
        [SerializeField]
        protected Text NameTxt;
        [SerializeField]
        protected StarGroup Stars;
        [SerializeField]
        protected WeaponDetailBox Details;
        [SerializeField]
        protected WeaponPartsRect[] Parts;

        private WeaponInfo _currentData;

        public void SetData(WeaponInfo wi) {
            _currentData = wi;
            if (_currentData == null) {
                return;
            }
            
            // The name comes from the weapon's basic config entry, passed through LangUtil.
            var basic = _currentData.getWeaponBasic();

            NameTxt.text = LangUtil.GetString(basic.Name);
        }
    }
}
