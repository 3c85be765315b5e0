/*
 * Extends ScrollRect so that a drag which turns clearly upward is taken out of scrolling and
 * reported through static events instead. OnBeginDrag clears _dragingItem and OnDrag compares the
 * drag offset against straight up. Once the flag is set, later drags fire only OnVerticalDraging
 * until OnEndDrag clears it and fires OnDragEnd.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Components {

	public class ScrollView : ScrollRect {

		Vector2 up = new Vector2(0, 1);

		bool _dragingItem = false;

		public static Action OnHorizontalDrag;
        public static Action OnVerticalDraging;
        public static Action OnVerticalDragBegin;
        public static Action OnDragEnd;


        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);

            _dragingItem = false;
        }


		public override void OnDrag(PointerEventData eventData) {
            if (!_dragingItem)
            {
                base.OnDrag(eventData);
                Vector2 delta = eventData.position - eventData.pressPosition;

                double angle = AngleBetween(up, delta);

                // Only an upward offset longer than 30 units and within 30 degrees of straight up
                // qualifies. A downward drag measures about 180 degrees from up and never matches.
                // After a match, base.OnDrag is no longer called, so the content stops following
                // the pointer.
                if (angle < 30 && angle > -30 && delta.magnitude > 30f)
                {
                    Utility.SafePostEvent(OnVerticalDragBegin);
                    _dragingItem = true;
                }
            }
            else
            {
                Utility.SafePostEvent(OnVerticalDraging);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            _dragingItem = false;
            Utility.SafePostEvent(OnDragEnd);
        }

        /// <summary>
        /// Returns the signed angle in degrees from vector1 to vector2, from atan2 of their cross
        /// and dot products. For up (0,1) and (1,1): sin = 0*1 - 1*1 = -1 and cos = 1, so atan2
        /// gives -45 degrees.
        /// </summary>
        public static double AngleBetween(Vector2 vector1, Vector2 vector2)
        {

            double sin = vector1.x * vector2.y - vector2.x * vector1.y;

            double cos = vector1.x * vector2.x + vector1.y * vector2.y;

            return System.Math.Atan2(sin, cos) * (180 / System.Math.PI);

        }

	}
}
