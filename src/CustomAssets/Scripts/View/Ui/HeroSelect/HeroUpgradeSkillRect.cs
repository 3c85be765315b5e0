/*
 * Item button that keeps using its item while it is held. A press starts a coroutine that
 * repeatedly takes an amount off a local count, shows the amount used and posts UseItemAction with
 * the item and that amount; releasing stops it. SetData must run first, because the coroutine
 * reads the item and the item rect that SetData creates.
 */
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.View.Ui.BackPackView;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroUpgradeSkillRect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] protected ItemRect Rect;
        [SerializeField] protected HeroExpShortText MovTxt;

        public static System.Action<ProtoItem, int> UseItemAction;
        private ProtoItem _pi;
        private float _tmptime;
        /// <summary>
        /// Local copy of the item count, lowered as uses are posted; the ProtoItem itself is not
        /// changed here.
        /// </summary>
        private int _savecount;
        private Coroutine _cor;

        /// <summary>
        /// Shortest wait between uses, in seconds.
        /// </summary>
        private readonly float _timea = 0.2F;
        private ItemRect _it;
        private int TimesUseCount = 1;
        private int TimesCount = 1;

        public void SetData(ProtoItem pi)
        {
            _pi = pi;
            _savecount = _pi.Count;
            // Creates a fresh ItemRect from the template as this object's first child.
            _it = Rect.AddChildAsFirstSibling<ItemRect>(transform);
            _it.SetData(pi);
        }

        public ProtoItem GetData()
        {
            return _pi;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            StartUseItem();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopUseItem();
        }

        void StopUseItem()
        {
            if ((object)_cor != null)
            {
                Utility.UtilityStopCoroutine(_cor);
            }
        }

        void StartUseItem()
        {
            // Each press starts with a one second wait and one item per use; TimesCount is not
            // reset here.
            _tmptime = 1.0F;
            TimesUseCount = 1;
            _cor = Utility.UtilityStartCoroutine(UserItemTimes());
        }

        IEnumerator UserItemTimes()
        {
            while (true)
            {
                // The amount is clamped to what remains, so the last use never takes more than the
                // count.
                if (_savecount <= TimesUseCount)
                {
                    TimesUseCount = _savecount;
                }

                _savecount -= TimesUseCount;
                _it.SetNum(_savecount);
                var tx = MovTxt.AddChildAsLastSibling<HeroExpShortText>(transform);

                tx.SetNum(TimesUseCount);

                Utility.SafePostEvent(UseItemAction, _pi, TimesUseCount);

                // When nothing is left, the coroutine stops itself through the handle saved in
                // _cor.
                if (_savecount <= 0)
                {
                    if ((object)_cor != null)
                    {
                        Utility.UtilityStopCoroutine(_cor);
                    }

                    yield return null;
                }
                else
                {
                    yield return new WaitForSeconds(_tmptime);

                    // The wait shrinks by 0.2 s after each use until it reaches the floor. From
                    // then on, each time TimesCount passes 10 the amount per use rises, first to
                    // 10 and then by 10 more each time, giving 1, 10, 20, 30.
                    if (_tmptime <= _timea)
                    {
                        _tmptime = _timea;
                        TimesCount++;

                        if (TimesCount > 10)
                        {
                            if (TimesUseCount < 10)
                            {
                                TimesUseCount = 10;
                            }
                            else
                            {
                                TimesUseCount += 10;
                            }

                            TimesCount = 1;
                        }
                    }
                    else
                    {
                        _tmptime = _tmptime - _timea;
                    }
                }
            }
        }
    }
}
