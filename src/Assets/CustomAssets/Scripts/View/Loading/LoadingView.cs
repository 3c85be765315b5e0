/*
 * Singleton view for the loading screen. Static setters reach the shared Instance to update the
 * progress slider, percent text and hint. While enabled, it also follows LoadingModelView's hint
 * and percent-visibility events.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Loading
{
    public class LoadingView : ShowableViewSingletonBase<LoadingModelView> 
    {
        [UnityEngine.SerializeField]
        protected Slider Slider;

        [UnityEngine.SerializeField]
        protected Text PercentText;

        [UnityEngine.SerializeField]
        protected Text HintText;

        [UnityEngine.SerializeField]
        protected Slider DownLoadSlider;

        [UnityEngine.SerializeField]
        protected Text DownLoadValueText;

        /// <summary>
        /// The static members below all go through this cast, so they need a live LoadingView
        /// instance to exist.
        /// </summary>
        private static LoadingView LoadingViewInstance => (LoadingView)Instance;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The hint is cleared on every enable so text from an earlier load is not shown.
            LoadingViewInstance.HintText.text = string.Empty;
            LoadingModelView.OnPercentVisibleChange += OnPercentVisibleChange;
            LoadingModelView.OnHintChange += OnHintChange;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LoadingModelView.OnPercentVisibleChange -= OnPercentVisibleChange;
            LoadingModelView.OnHintChange -= OnHintChange;
        }

        private void OnHintChange(string hint)
        {
            LoadingViewInstance.HintText.text = hint;
        }

        private void OnPercentVisibleChange(bool visible)
        {
            SetPercentTextVisible(visible);
        }

        public static void SetValue(float value)
        {
            LoadingViewInstance.Slider.value = value;
            // Percent is truncated, not rounded: 0.456 shows "45%" and 1.0 shows "100%".
            LoadingViewInstance.PercentText.text = ((int)(value * 100)) + "%";
        }

        public static void SetHint(string value)
        {
            LoadingViewInstance.HintText.text = value;
        }

        public static void SetPercentTextVisible(bool visible)
        {
            // Visibility is toggled on the text's GameObject, so the slider stays visible either
            // way.
            LoadingViewInstance.PercentText.gameObject.SetActive(visible);
        }

        public static void SetDownLoadValue(long currentValue, long allValue)
        {
        }

        /// <summary>
        /// Nothing is refreshed here; the view is updated only by the static setters and model
        /// events.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            
        }
    }

}
