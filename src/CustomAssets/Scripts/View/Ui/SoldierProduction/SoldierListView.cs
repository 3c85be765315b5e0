/*
 * Builds the arms list window. Start clones the Rect template four times into the scroll content,
 * one SoldierTypeBox per ArmsType, in the order Soldier, Tank, Machine, Plane. Each box is given
 * UpdateHeight as its callback, and UpdateHeight sets the content height to the sum of the four
 * box heights. Refresh is empty, so the list content comes from the boxes themselves.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction
{
    public class SoldierListView : Window<SoldierListModelView>
    {
        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected ScrollRect Scroll;
        [SerializeField]
        protected SoldierTypeBox Rect;
        private SoldierTypeBox SoldierBox;
        private SoldierTypeBox TankBox;
        private SoldierTypeBox MachineBox;
        private SoldierTypeBox PlaneBox;

        protected override void Refresh(object dataChangedInfos = null)
        {

        }

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            SoldierBox = Rect.AddChildAsLastSibling(Scroll.content);
            TankBox = Rect.AddChildAsLastSibling(Scroll.content);
            MachineBox = Rect.AddChildAsLastSibling(Scroll.content);
            PlaneBox = Rect.AddChildAsLastSibling(Scroll.content);
            // All four boxes are created and given the callback before any SetShowType call. This
            // way UpdateHeight, which reads every box, never runs while a box field is still
            // unassigned.
            SoldierBox.UpdateHeight = UpdateHeight;
            TankBox.UpdateHeight = UpdateHeight;
            MachineBox.UpdateHeight = UpdateHeight;
            PlaneBox.UpdateHeight = UpdateHeight;
            SoldierBox.SetShowType(ArmsType.Soldier);
            TankBox.SetShowType(ArmsType.Tank);
            MachineBox.SetShowType(ArmsType.Machine);
            PlaneBox.SetShowType(ArmsType.Plane);
        }

        private void UpdateHeight()
        {
            int all = 0;
            all += SoldierBox.MyHeight;
            all += TankBox.MyHeight;
            all += MachineBox.MyHeight;
            all += PlaneBox.MyHeight;
            // For example, box heights of 300, 200, 0 and 150 give a content height of 650. The
            // width part of sizeDelta is set to 0.
            Scroll.content.sizeDelta = new Vector2(0, all);
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }
    }
}
