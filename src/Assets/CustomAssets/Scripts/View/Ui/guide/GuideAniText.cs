/*
 * Types out a sequence of localized texts with a DOTween typewriter effect and uses one button to
 * finish or advance them. The first tap during typing completes the current text, and a tap after
 * it ends moves to the next code. After the last code, or at once if TextCodes is empty, it closes
 * the guide and advances.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utility = Assets.CustomAssets.Scripts.Foundation.Common.Utility;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    public class GuideAniText : GuideAniBase
    {
        [SerializeField]
        protected Button Btn;
        [SerializeField]
        protected Text Txt;
        [SerializeField]
        protected string[] TextCodes;
        [SerializeField]
        protected float WordTime = 0.06f;

        private bool _isTxtEnd;
        private int _index;
        private void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
            _index = 0;
            StartShow();
        }

        private void StartShow()
        {
            if (_index >= TextCodes.Length)
            {
                ForceGuideManager.CloseGuide.SafePostEvent();
                Singleton<ForceGuideManager>.Instance.DoNextGuide();
                return;
            }
            _isTxtEnd = false;
            var tempstr = LangUtil.GetString(TextCodes[_index]);
	        // Typing time grows with length: a 50-character string at 0.06 s per character takes 3
	        // s.
	        var tempFont = WordTime*tempstr.Length;
	        Txt.text = string.Empty;
	        DG.Tweening.ShortcutExtensions46.DOText(Txt, tempstr, tempFont).SetEase(Ease.Linear).OnComplete(OnTextEnd);
        }

        void OnBtnClick()
        {
            if (_isTxtEnd)
            {
                _index++;
                StartShow();
            }
            else
            {
                // DOKill(true) completes the tween, so the full text shows at once.
                Txt.DOKill(true);
                _isTxtEnd = true;
            }
        }

        void OnTextEnd()
        {
            _isTxtEnd = true;
        }
    }
}
