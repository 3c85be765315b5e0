/*
 * Confirmation panel for removing or replacing an outbuilding, offering a material-based method
 * and an item-based method through two toggles. SetData fills both option parts, hides the
 * material option when the outbuilding has no material cost, and picks the starting method for
 * remove or change mode. Toggle changes update _method. Confirm posts the static action that
 * matches _method, then closes through OnBackClick, which also resets the panel to the material
 * option.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Tip;
using CustomAssets.Scripts.View.Components;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    using Assets.CustomAssets.Scripts.Model;
    using Assets.CustomAssets.Scripts.Model.Gds;
    using Assets.CustomAssets.Scripts.Model.NetManager;
    using Assets.CustomAssets.Scripts.View.UiManager;
    using System;

    using Assets.CustomAssets.Scripts.Model.Player;

    using Com.Albetro.Cod.Protocol;

    using UFramework;

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// UI_City_DepositStage
    /// </summary>
    public class RemoveBuildingView : MonoBehaviour
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Button ConfirmBtn; // 确认并且拆除按钮
        [SerializeField] protected Button CancelBtn; // 取消并且关闭按钮
        [SerializeField] protected RemoveMethodToggle ResourceTogglePart; //Left
        [SerializeField] protected RemoveMethodToggle ItemTogglePart; //Right
        [SerializeField] protected CodToggle MaterielTog;
        [SerializeField] protected CodToggle ItemTog;

        /// <summary>
        /// Method codes held in _method. Remove and change each have a without-item and a with-item
        /// variant; MethodNone is the int default until SetData or a toggle sets one.
        /// </summary>
        private const int MethodNone = 0;
        private const int MethodRemoveWithoutItem = 1;
        private const int MethodRemoveWithItem = 2;
        private const int MethodChangeWithoutItem = 3;
        private const int MethodChangeWithItem = 4;

        private int _method;
        /// <summary>
        /// True when the panel replaces an outbuilding rather than removing it. SetData sets it,
        /// and it decides which pair of methods the toggles and resets choose from.
        /// </summary>
        private bool _changeBuilding;
        public static Action RemoveWithoutItem;
        public static Action RemoveWithItem;
        public static Action ChangeWithoutItem;
        public static Action ChangeWithItem;

        private void OnEnable()
        {
            // Added on enable and removed on disable so repeated show and hide does not stack
            // handlers. The toggle subscriptions in Start are made once for the object's lifetime.
            BackBtn.onClick.AddListener(OnBackClick);
            CancelBtn.onClick.AddListener(OnBackClick);
            ConfirmBtn.onClick.AddListener(OnConfirmClick);
        }

        private void OnDisable()
        {
            BackBtn.onClick.RemoveListener(OnBackClick);
            CancelBtn.onClick.RemoveListener(OnBackClick);
            ConfirmBtn.onClick.RemoveListener(OnConfirmClick);
        }

        private void Start()
        {
            MaterielTog.onValueChanged += ValueChange;
            ItemTog.onValueChanged += ValueChange;
        }
        
        private void OnBackClick()
        {
            // Besides closing, this resets the choice to the material method of the current mode
            // and turns the material toggle on. The next opening therefore starts from that option
            // unless SetData picks another.
            gameObject.SetActive(false);
            if (_changeBuilding)
            {
                _method = MethodChangeWithoutItem;
            }
            else
            {
                _method = MethodRemoveWithoutItem;
            }

            MaterielTog.IsOn = true;
            ItemTog.IsOn = false;
        }

        private void OnConfirmClick()
        {
            switch (_method)
            {
                case MethodNone:
                    // Reached only while _method is still MethodNone.
                    MessageBoxManager.ShowFloatTip("You have to choose one method below");
                    break;
                case MethodRemoveWithoutItem:
                    Utility.SafePostEvent(RemoveWithoutItem);
                    // Each confirmed method closes and resets the panel right after posting its
                    // action.
                    OnBackClick();
                    break;
                case MethodRemoveWithItem:
                    Utility.SafePostEvent(RemoveWithItem);
                    OnBackClick();
                    break;
                case MethodChangeWithoutItem:
                    Utility.SafePostEvent(ChangeWithoutItem);
                    OnBackClick();
                    break;
                case MethodChangeWithItem:
                    Utility.SafePostEvent(ChangeWithItem);
                    OnBackClick();
                    break;
            }
        }

        private void ValueChange(bool obj)
        {
            // Only a toggle turning on changes the method; the event for a toggle turning off is
            // ignored.
            if (!obj)
            {
                return;
            }
            if (!_changeBuilding)
            {
                // Both toggles are checked in order, so if both were on, the item method would
                // win.
                if (MaterielTog.IsOn)
                {
                    _method = MethodRemoveWithoutItem;
                }
                if (ItemTog.IsOn)
                {
                    _method = MethodRemoveWithItem;
                }
            }
            else
            {
                if (MaterielTog.IsOn)
                {
                    _method = MethodChangeWithoutItem;
                }
                if (ItemTog.IsOn)
                {
                    _method = MethodChangeWithItem;
                }
            }
        }

        public void SetData(Outbuildings obd, bool isChange = false)
        {
            // With zero material cost, the material option is hidden and the item toggle is forced
            // on. The item part is filled in both branches.
            if (obd.MaterialCost == 0)
            {
                ResourceTogglePart.gameObject.SetActive(false);
                ItemTogglePart.SetData(obd, (int) RemoveType.WithItem);
                ItemTog.IsOn = true;

            }
            else
            {
                ResourceTogglePart.gameObject.SetActive(true);
                ResourceTogglePart.SetData(obd, (int) RemoveType.NoItem);
                ItemTogglePart.SetData(obd, (int) RemoveType.WithItem);
                MaterielTog.IsOn = true;
                ItemTog.IsOn = false;
            }
            // The mode is stored after the toggles are set, and _method is then set to the
            // method of the selected toggle for that mode.
            _changeBuilding = isChange;
            // Same cost test as above: zero cost starts on the with-item method, any other cost on
            // the without-item method, each in the mode just stored.
            if (obd.MaterialCost == 0)
            {
                _method = _changeBuilding ? MethodChangeWithItem : MethodRemoveWithItem;
            }
            else
            {
                _method = _changeBuilding ? MethodChangeWithoutItem : MethodRemoveWithoutItem;
            }
        }
    }
}
