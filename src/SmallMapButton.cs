/*
 * Toggles the mini-map's resource-point layer: each click flips _isOn, calls SmallMapView's show
 * or close method and shows or hides Mark to match; _isOn starts false, so the first click shows
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

    public class SmallMapButton : MonoBehaviour
    {
        #region 序列化字段
        [SerializeField]
        protected Button Btn;
        [SerializeField]
        protected GameObject Mark;
        [SerializeField]
        protected Assets.CustomAssets.Scripts.View.Ui.World.SmallMapView Smv;
        #endregion

        private bool _isOn;

        /// <summary>
        /// Paired with the removal in OnDisable, so re-enabling does not add a second handler.
        /// </summary>
        private void OnEnable()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }
        private void OnDisable()
        {
            Btn.onClick.RemoveListener(OnBtnClick);
        }
        private void OnBtnClick()
        {
            if (_isOn)
            {
                Smv.CloseResourceField();
                Mark.gameObject.SetActive(false);
                _isOn = false;
            }
            else
            {
                Smv.ShowResourceField();
                Mark.gameObject.SetActive(true);
                _isOn = true;
            }
        }

    }
