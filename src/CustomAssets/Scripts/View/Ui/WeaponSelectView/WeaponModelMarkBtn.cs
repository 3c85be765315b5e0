/*
 * A button placed over a model mark. When clicked, it reports its Index through the static
 * WeaponModelMarkBtnClick action, and it shows one of three images: normal, equipped or selected.
 * SetPartId records whether a part is fitted, and SetSelect picks the image from that and the
 * selection flag.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    /// <summary>
    /// 武器模型上的按钮
    /// </summary>
    public class WeaponModelMarkBtn : MonoBehaviour
    {
        /// <summary>
        /// Because the action is static, one subscriber list serves every button, and listeners
        /// tell the buttons apart by the index passed.
        /// </summary>
        public static Action<int> WeaponModelMarkBtnClick;

        [SerializeField]
        protected Image NormalMark;
        [SerializeField]
        protected Image ClickMark;

        [SerializeField]
        protected Image EquipMark;

        [SerializeField]
        protected Button Btn;

        public int Index;
        private int _partsid;

        private void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            Utility.SafePostEvent(WeaponModelMarkBtnClick, Index);
        }

        public void SetIndex(int index)
        {
            Index = index;
        }

        public void SetPartId(int partsid)
        {
            _partsid = partsid;
            // Only a positive id switches to the equipped image here; zero or below leaves the
            // images unchanged until SetSelect runs.
            if (_partsid > 0)
            {
                NormalMark.gameObject.SetActive(false);
                EquipMark.gameObject.SetActive(true);

            }
        }

        public void SetSelect(bool value)
        {
            // A selection overrides both other looks; on deselect, a _partsid of 0 restores the
            // normal image and any other value restores the equipped one.
            if (value)
            {
                NormalMark.gameObject.SetActive(false);
                EquipMark.gameObject.SetActive(false);
                ClickMark.gameObject.SetActive(true);
            }
            else
            {
                if (_partsid == 0)
                {
                    NormalMark.gameObject.SetActive(true);
                    EquipMark.gameObject.SetActive(false);
                    ClickMark.gameObject.SetActive(false);
                }
                else
                {
                    NormalMark.gameObject.SetActive(false);
                    EquipMark.gameObject.SetActive(true);
                    ClickMark.gameObject.SetActive(false);
                }
            }
        }
    }
}
