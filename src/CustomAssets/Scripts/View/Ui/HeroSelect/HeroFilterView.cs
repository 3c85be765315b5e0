/*
 * Edits a HeroFilterCondition through a set of controls: star toggles 1–5, four weapon toggles,
 * fragment and hero visibility, a sort dropdown with an ascending toggle, and select-all. SetData
 * stores the condition and pushes its state into the controls. Each handler then writes the
 * control states back into the condition's lists and flags. The first entry of orderList holds the
 * sort: its magnitude minus one is the dropdown index, and its sign is the direction, with
 * negative meaning ascending. UseBtn raises the static HeroFilterPost event with the condition.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.Model;
using CustomAssets.Scripts.ModelView;
using CustomAssets.Scripts.ModelView.Ui;
using CustomAssets.Scripts.View.Components;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroFilterView : MonoBehaviour
    {
        [SerializeField] protected CodToggle starTog1;
        [SerializeField] protected CodToggle starTog2;
        [SerializeField] protected CodToggle starTog3;
        [SerializeField] protected CodToggle starTog4;
        [SerializeField] protected CodToggle starTog5;
        [SerializeField] protected CodToggle WeaponTog1;
        [SerializeField] protected CodToggle WeaponTog2;
        [SerializeField] protected CodToggle WeaponTog3;
        [SerializeField] protected CodToggle WeaponTog4;
        [SerializeField] protected CodToggle FragmentTog1;
        [SerializeField] protected CodToggle FragmentTog2;
        [SerializeField] protected Dropdown OrderDropdown;
        [SerializeField] protected CodToggle AscendingTog;
        [SerializeField] protected Toggle SelectAllTog;
        [SerializeField] protected Button UseBtn;
        
        
        /// <summary>
        /// Every handler dereferences this, so SetData must run before any control changes.
        /// </summary>
        private HeroFilterCondition _filterCondition;
        public static Action<HeroFilterCondition> HeroFilterPost;

        
        
        
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="condition"></param>
        public void SetData(HeroFilterCondition condition)
        {
            _filterCondition = condition;
            // RefreshData only turns toggles on for listed values and never turns any off, which
            // is why OnSelectAllChanged calls ClearData first.
            RefreshData();
        }


        /// <summary>
        /// Turns all star and weapon toggles off and shows heroes rather than fragments. The
        /// dropdown, ascending toggle and select-all toggle are left as they are.
        /// </summary>
        private void ClearData()
        {
            starTog1.IsOn = false;
            starTog2.IsOn = false;
            starTog3.IsOn = false;
            starTog4.IsOn = false;
            starTog5.IsOn = false;

            WeaponTog1.IsOn = false;
            WeaponTog2.IsOn = false;
            WeaponTog3.IsOn = false;
            WeaponTog4.IsOn = false;

            FragmentTog2.IsOn = true;
            FragmentTog1.IsOn = false;
        }

        private void RefreshData()
        {
            // A star value outside 1–5 matches no case and is ignored.
            foreach (int star in _filterCondition.starList)
            {
                switch (star)
                {
                    case 1:
                        starTog1.IsOn = true;
                        break;
                    case 2:
                        starTog2.IsOn = true;
                        break;
                    case 3:
                        starTog3.IsOn = true;
                        break;
                    case 4:
                        starTog4.IsOn = true;
                        break;
                    case 5:
                        starTog5.IsOn = true;
                        break;
                }
            }

            // A weapon type other than these four is ignored.
            foreach (WeaponListType weaponType in _filterCondition.weaponTypeList)
            {
                switch (weaponType)
                {
                    case WeaponListType.Rifle:
                        WeaponTog1.IsOn = true;
                        break;
                    case WeaponListType.Sniper:
                        WeaponTog2.IsOn = true;
                        break;
                    case WeaponListType.MachineGun:
                        WeaponTog3.IsOn = true;
                        break;
                    case WeaponListType.ShotGun:
                        WeaponTog4.IsOn = true;
                        break;
                }
            }

            FragmentTog1.IsOn = _filterCondition.isShowFragment;
            FragmentTog2.IsOn = _filterCondition.isShowHero;
            // With an empty orderList the dropdown keeps its value. For example, -2 selects index
            // 1 (star order) with ascending on, and 3 selects index 2 with ascending off.
            if (_filterCondition.orderList.Count > 0)
            {
                OrderDropdown.value = Math.Abs(_filterCondition.orderList[0]) - 1;
                AscendingTog.IsOn = _filterCondition.orderList[0] < 0;
            }

            SelectAllTog.isOn = _filterCondition.selectAll;
        }

        private void Start()
        {
            // CodToggle handlers are assigned with "=", which replaces any handler already set.
            // Button, Toggle and Dropdown use AddListener instead.
            starTog1.onValueChanged = OnStarToogleChange;
            starTog2.onValueChanged = OnStarToogleChange;
            starTog3.onValueChanged = OnStarToogleChange;
            starTog4.onValueChanged = OnStarToogleChange;
            starTog5.onValueChanged = OnStarToogleChange;
            WeaponTog1.onValueChanged = OnWeaponToogleChange;
            WeaponTog2.onValueChanged = OnWeaponToogleChange;
            WeaponTog3.onValueChanged = OnWeaponToogleChange;
            WeaponTog4.onValueChanged = OnWeaponToogleChange;
            FragmentTog1.onValueChanged = OnFragmentToogleChange;
            FragmentTog2.onValueChanged = OnFragmentToogleChange;
            AscendingTog.onValueChanged = OnAscendingValue0Changed;

            // Options are added in the order level, star, quality. These match orderList
            // magnitudes 1, 2 and 3 through the minus-one offset used in RefreshData and
            // OnDropDownValue0Changed.
            OrderDropdown.options.Clear();
            Dropdown.OptionData op = new Dropdown.OptionData();
            op.text = LangUtil.GetString("UI_Hero_Filt_Text_LvSequence");
            OrderDropdown.options.Add(op);
            op = new Dropdown.OptionData();
            op.text = LangUtil.GetString("UI_Hero_Filt_Text_StarSequence");
            OrderDropdown.options.Add(op);
            op = new Dropdown.OptionData();
            op.text = LangUtil.GetString("UI_Hero_Filt_Text_QualitySequence");
            OrderDropdown.options.Add(op);
            OrderDropdown.onValueChanged.AddListener(OnDropDownValue0Changed);
            OrderDropdown.value = 0;
            // The caption is set directly because Unity's Dropdown skips its refresh when the
            // value assigned is the same as the current one.
            OrderDropdown.captionText.text = LangUtil.GetString("UI_Hero_Filt_Text_LvSequence");

            UseBtn.onClick.AddListener(OnUseClick);
            SelectAllTog.onValueChanged.AddListener(OnSelectAllChanged);
        }
        
        /// <summary>
        /// The flag is stored first, then the condition fills or empties its own lists. ClearData
        /// followed by RefreshData then makes the toggles match those lists exactly.
        /// </summary>
        private void OnSelectAllChanged(bool ison)
        {
            _filterCondition.selectAll = ison;
            if (ison) _filterCondition.SelectAll();
            else _filterCondition.RemoveAll();
            
            ClearData();
            RefreshData();
        }

        private void OnUseClick()
        {
            Utility.SafePostEvent(HeroFilterPost, _filterCondition);
        }


        private void OnDropDownValue0Changed(int value)
        {
            // With no entry there is nowhere to keep the direction, so the change is dropped.
            if (_filterCondition.orderList.Count == 0) return;
            // Converts the index to a code and keeps the existing sign. For example, index 2
            // becomes 3, stored as -3 if the entry was negative.
            value++;
            _filterCondition.orderList[0] = (_filterCondition.orderList[0] > 0) ? value : -value;
        }

        /// <summary>
        /// Math.Abs makes repeated calls stable. For example, 2 or -2 becomes -2 when the toggle is
        /// on and 2 when it is off.
        /// </summary>
        private void OnAscendingValue0Changed(bool ison)
        {
            if (_filterCondition.orderList.Count == 0) return;
            if (ison) _filterCondition.orderList[0] = -Math.Abs(_filterCondition.orderList[0]);
            else _filterCondition.orderList[0] = Math.Abs(_filterCondition.orderList[0]);
        }

        /// <summary>
        /// Ignores its argument and rebuilds from all five toggles, so starList matches the toggles
        /// whichever one fired. Any manual change sets IsDirtySelectAll.
        /// </summary>
        private void OnStarToogleChange(bool ison)
        {
            AddOrRemoveInStarList(1, starTog1.IsOn);
            AddOrRemoveInStarList(2, starTog2.IsOn);
            AddOrRemoveInStarList(3, starTog3.IsOn);
            AddOrRemoveInStarList(4, starTog4.IsOn);
            AddOrRemoveInStarList(5, starTog5.IsOn);
            _filterCondition.IsDirtySelectAll = true;
        }

        /// <summary>
        /// Adds only when the value is missing and removes only when it is present, so this view
        /// never adds duplicates.
        /// </summary>
        private void AddOrRemoveInStarList(int value, bool add)
        {
            if (_filterCondition.starList.Contains(value))
            {
                if (!add) _filterCondition.starList.Remove(value);
            }
            else
            {
                if (add) _filterCondition.starList.Add(value);
            }
        }


        /// <summary>
        /// Same rebuild-from-all-toggles pattern as the star handler, here for the four weapon
        /// types.
        /// </summary>
        private void OnWeaponToogleChange(bool ison)
        {
            AddOrRemoveInWeaponList(WeaponListType.Rifle, WeaponTog1.IsOn);
            AddOrRemoveInWeaponList(WeaponListType.Sniper, WeaponTog2.IsOn);
            AddOrRemoveInWeaponList(WeaponListType.MachineGun, WeaponTog3.IsOn);
            AddOrRemoveInWeaponList(WeaponListType.ShotGun, WeaponTog4.IsOn);
            _filterCondition.IsDirtySelectAll = true;
        }

        private void AddOrRemoveInWeaponList(WeaponListType value, bool add)
        {
            if (_filterCondition.weaponTypeList.Contains(value))
            {
                if (!add) _filterCondition.weaponTypeList.Remove(value);
            }
            else
            {
                if (add) _filterCondition.weaponTypeList.Add(value);
            }
        }


        /// <summary>
        /// Copies both toggles, so a change to either one keeps both flags in step.
        /// </summary>
        private void OnFragmentToogleChange(bool ison)
        {
            _filterCondition.isShowFragment = FragmentTog1.IsOn;
            _filterCondition.isShowHero = FragmentTog2.IsOn;
            _filterCondition.IsDirtySelectAll = true;
        }
    }
}
