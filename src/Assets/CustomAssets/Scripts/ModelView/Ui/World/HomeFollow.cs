/*
 * Passes clicks on its button to BtnAction, along with the TargetPos and TargetTile last set on
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// The button that brings the world map back to the player's city.
    /// </summary>
    public class HomeFollow : MonoBehaviour
    {
        [SerializeField]
        protected Button Btn;

        public Vector3 TargetPos;

        public TilePoint TargetTile;

        public Action<Vector3, TilePoint> BtnAction;

        /// <summary>
        /// Paired with OnDisable so the listener exists only while enabled and is never added
        /// twice.
        /// </summary>
        protected void OnEnable()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        protected void OnDisable()
        {
            Btn.onClick.RemoveListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            // With no action set, a click does nothing.
            if (BtnAction != null)
            {
                BtnAction(TargetPos, TargetTile);
            }
        }
    }
}
