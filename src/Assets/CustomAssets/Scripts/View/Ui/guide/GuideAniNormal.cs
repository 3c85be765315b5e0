/*
 * A guide animation whose button closes the current guide window and moves to the next guide step.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;
using Utility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    public class GuideAniNormal : GuideAniBase
    {
        [SerializeField]
        protected Button Btn;
	
        private void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            // Posting CloseGuide before DoNextGuide closes the current window before the next step
            // is shown.
            ForceGuideManager.CloseGuide.SafePostEvent();
            Singleton<ForceGuideManager>.Instance.DoNextGuide();
        }
    }
}
