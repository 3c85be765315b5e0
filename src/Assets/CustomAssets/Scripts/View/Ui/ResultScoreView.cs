/*
 * Drives a result-score window whose four tabs are Toggles. Every toggle change re-syncs which of
 * the three content panels is visible, and the Previous and Next buttons get click handlers.
 * Listeners are added once in Start and are not removed here.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ResultScoreView : Window<ResultScoreModelView>
    {
        [SerializeField] protected Toggle ExpToggle;
        [SerializeField] protected Toggle RecordToggle;
        [SerializeField] protected Toggle ChallengeToggle;
        [SerializeField] protected Toggle ResultToggle;
        [SerializeField] protected ScoreExpRect ExpRect;
        [SerializeField] protected ScoreRecordRect RecordRect;
        [SerializeField] protected ScoreChallengeView ChallengeRect;
        [SerializeField] protected Button PreviousBtn;
        [SerializeField] protected Button NextBtn;

        protected void Start()
        {
            ExpToggle.onValueChanged.AddListener(OnToggleValueChange);
            RecordToggle.onValueChanged.AddListener(OnToggleValueChange);
            ChallengeToggle.onValueChanged.AddListener(OnToggleValueChange);
            ResultToggle.onValueChanged.AddListener(OnToggleValueChange);
            PreviousBtn.onClick.AddListener(OnPreviousClick);
            NextBtn.onClick.AddListener(OnNextClick);
        }

        /// <summary>
        /// Ignores the passed value and reads every toggle's isOn, so one handler serves all four
        /// toggles. ResultToggle drives no panel, so when it alone is on, all three panels are
        /// hidden.
        /// </summary>
        void OnToggleValueChange(bool value)
        {
            ExpRect.gameObject.SetActive(ExpToggle.isOn);
            RecordRect.gameObject.SetActive(RecordToggle.isOn);
            ChallengeRect.gameObject.SetActive(ChallengeToggle.isOn);
        }

        private void OnPreviousClick()
        {
        }
        private void OnNextClick()
        {
        }

        protected override void Refresh(object dataChangedInfos)
        {
        }
    }
}
