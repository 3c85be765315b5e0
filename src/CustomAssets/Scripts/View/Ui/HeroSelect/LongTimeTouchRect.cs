/*
 * Turns press-and-hold into three static events: start, repeated ticks, and end. A press starts a
 * coroutine only while touching is allowed. The coroutine posts a tick at once and then every
 * _deltatime seconds until released. Because the events are static, every subscriber hears every
 * instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class LongTimeTouchRect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public static Action TouchStartEvent;
        public static Action TouchTimesEvent;
        public static Action TouchEndEvent;

        /// <summary>
        /// Seconds between ticks; 1 unless SetDeltaTime changes it.
        /// </summary>
        private float _deltatime = 1;

        private Coroutine _cor;

        /// <summary>
        /// False by default, so holds are ignored until SetTouchAble(true) is called.
        /// </summary>
        private bool _touchAble;

        /// <summary>
        /// 长按事件间隔
        /// </summary>
        /// <param name="value"></param>
        public void SetDeltaTime(float value)
        {
            _deltatime = value;
        }

        public void SetTouchAble(bool value)
        {
            _touchAble = value;
        }

        /// <summary>
        /// The coroutine runs through Utility rather than on this component, so it has to be
        /// stopped here by hand or it would keep ticking after the object is disabled.
        /// </summary>
        private void OnDisable()
        {
            if (_cor != null)
            {
                Utility.UtilityStopCoroutine(_cor);
                _cor = null;
            }
        }



        public void OnPointerDown(PointerEventData eventData)
        {
            if (_touchAble)
            {
                StartTouch();
            }
            
        }
        
        /// <summary>
        /// The end event is posted on every release, even if no hold started, so subscribers must
        /// ignore ends that have no ticks.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            Utility.SafePostEvent(TouchEndEvent);
            if (_cor != null)
            {
                Utility.UtilityStopCoroutine(_cor);
            }
        }
        private void StartTouch()
        {
            Utility.SafePostEvent(TouchStartEvent);
            // Any running tick loop is stopped first, so a second press never leaves two loops
            // running.
            if (_cor != null)
            {
                Utility.UtilityStopCoroutine(_cor);
            }
            _cor = Utility.UtilityStartCoroutine(TimesEvent());
        }
        IEnumerator TimesEvent()
        {
            while (true)
            {
                SendTimesEvent();
                yield return new WaitForSeconds(_deltatime);
            }
        }

        private void SendTimesEvent()
        {
            Utility.SafePostEvent(TouchTimesEvent);
        }

    }
}
