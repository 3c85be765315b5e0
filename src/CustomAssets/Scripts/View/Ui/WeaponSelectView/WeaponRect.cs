/*
 * A selectable cell that holds one WeaponInfo. A click marks the cell as selected and then raises
 * the static OnWeaponClick with the cell itself, so a handler can read the cell's weapon through
 * GetData. SetSelect and SetUse drive the selection and in-use markers.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponRect : MonoBehaviour
    {
        /// <summary>
        /// This event is shared by every instance, and subscribers receive the cell that was
        /// clicked.
        /// </summary>
        public static Action<WeaponRect> OnWeaponClick;

        [SerializeField] protected Image Img;
        [SerializeField] protected Image SelectImg;
        [SerializeField] protected Image UsingImg;
        [SerializeField] protected Text StarTxt;
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Button Btn;

        private WeaponInfo _wi;
        private bool _select;

        private void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            // The cell is already marked selected before the event is posted, so handlers see it
            // in that state.
            SetSelect(true);
            Utility.SafePostEvent(OnWeaponClick, this);
        }

        public void SetData(WeaponInfo wi)
        {
            _wi = wi;
        }

        public WeaponInfo GetData()
        {
            return _wi;
        }
        public void SetSelect(bool value)
        {
            _select = value;
            SelectImg.gameObject.SetActive(_select);
        }

        /// <summary>
        /// This only turns the in-use marker on; nothing in this class turns it off.
        /// </summary>
        public void SetUse()
        {
            UsingImg.gameObject.SetActive(true);
        }
    }
}
