/*
 * After DelayTime seconds, closes the current guide window and moves the guide to its next step.
 */
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using Utility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    public class GuideAniDelay : GuideAniBase
    {
        [SerializeField]
        protected float DelayTime = 3f;

        private Coroutine _cor;
        private void Start()
        {
            // The handle is kept so the coroutine can stop itself after its first pass.
            _cor = Utility.UtilityStartCoroutine(OnBtnClick());
        }

        IEnumerator OnBtnClick()
        {
            while (true)
            {
                yield return new WaitForSeconds(DelayTime);
                ForceGuideManager.CloseGuide.SafePostEvent();
                Singleton<ForceGuideManager>.Instance.DoNextGuide();
                // _cor is set only after UtilityStartCoroutine returns, so it is checked before
                // use.
                if (_cor != null)
                {
                    Utility.UtilityStopCoroutine(_cor);
                }
            }
        }
    }
}
