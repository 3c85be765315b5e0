/*
 * Shows one weapon as a clickable cell in a list. SetData stores the list index and the weapon,
 * then fills the name, the upgrade level badge, the icon, the quality frame and the equipped
 * marker from it, and clears the selection highlight. A click is not handled here. Instead the
 * cell raises the shared static OnWeaponCellUIClick event with itself as the argument. A listening
 * view can then read back GetIndex and GetWeaponInfo and decide which cell to highlight with
 * SetSelect.
 */
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using System;
using Assets.CustomAssets.Scripts.ModelView.Weapon;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.View.Ui.Weapon
{
    public class WeaponCellUI : Window<WeaponCellModelView>
    {
        public Button BtnSelf;
        public Image ImgQuality;
        public Text TxtName;
        public Text TxtWeaponLv;
        public Image ImgIcon;
        public Image ImgSelect;
        public GameObject GObjEquiped;
        public Text TxtEquiped;

        /// <summary>
        /// Because this is static, one subscriber list serves every cell. The cell passed to a
        /// listener tells it which cell was clicked, and listeners must remove themselves when they
        /// no longer want clicks.
        /// </summary>
        public static Action<WeaponCellUI> OnWeaponCellUIClick;
        private WeaponInfo _weaponInfo;
        /// <summary>
        /// Stays -1 until SetData runs. After that it is the position the owning list gave this
        /// cell.
        /// </summary>
        private int _index = -1;


        protected override void Awake()
        {
            base.Awake();
            TxtEquiped.text = LangUtil.GetString("UI_Button_Equipe");
        }

        public WeaponInfo GetWeaponInfo()
        {
            return _weaponInfo;
        }

        public int GetIndex()
        {
            return _index;
        }

        void Start()
        {
            BtnSelf.onClick.AddListener(OnBtnSelfClick);
        }

        private void OnBtnSelfClick()
        {
            OnWeaponCellUIClick.SafePostEvent(this);
        }

        public void SetData(int index, WeaponInfo weaponInfo)
        {
            // Index and info are stored before the null check. A null weapon therefore still
            // records its index, but the texts and sprites from the previous weapon stay in place.
            _index = index;
            _weaponInfo = weaponInfo;
            if (_weaponInfo == null )return;
            TxtName.text = LangUtil.GetString(weaponInfo.getWeaponBasic().Name);
            // A level of 3 shows "+3". A level of 0 or less hides the label entirely rather than
            // showing "+0".
            int plus = weaponInfo.WeaponLevel;
            if (plus > 0)
            {
                TxtWeaponLv.text = "+" + plus;
                TxtWeaponLv.gameObject.SetActive(true);
            }
            else
            {
                TxtWeaponLv.gameObject.SetActive(false);
            }
            string iconName = weaponInfo.getWeaponBasic().IconName;
            ImgIcon.sprite = CODUtil.GetWeaponSpriteByName( iconName );
            ImgQuality.sprite = CODUtil.GetSpriteByRare(weaponInfo.getCurrentQuality());
            SetEquiped(weaponInfo.IsEquiped());
            // Every SetData clears the highlight, so the owner has to highlight the right cell
            // again after filling the list.
            SetSelect(false);
        }

        public void SetSelect(bool value)
        {
            // Unity's object null check lets cells built without a select image still accept
            // SetSelect calls.
            if (ImgSelect)
            {
                ImgSelect.gameObject.SetActive(value);
            }
        }

        public void SetEquiped(bool value)
        {
            GObjEquiped.gameObject.SetActive(value);
        }

        /// <summary>
        /// Left empty because the cell changes only through SetData, not through model-view change
        /// notifications.
        /// </summary>
        protected override void Refresh(object dataChangedInfos)
        {
        }

    }
}
