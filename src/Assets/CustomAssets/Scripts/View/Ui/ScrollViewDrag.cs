/*
 * Forwards Unity drag events from an object to callbacks registered by string tag in static
 * dictionaries, so code without a reference to the component can react to its drags. On begin,
 * drag and end, each instance looks up its ScrollTag and invokes any stored callback. RegisterDrag
 * replaces all three callbacks for a tag at once, and UnregisterDrag removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class ScrollViewDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public string ScrollTag;

        /// <summary>
        /// These are shared by all instances, so components with the same ScrollTag fire the same
        /// callbacks, and entries remain until UnregisterDrag runs.
        /// </summary>
        private static readonly Dictionary<string, Action> OnScrollStartList = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Action> OnScrollEndList = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Action<PointerEventData>> OnScrollList = new Dictionary<string, Action<PointerEventData>>();

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (OnScrollStartList.ContainsKey(ScrollTag) && OnScrollStartList[ScrollTag] != null)
            {
                OnScrollStartList[ScrollTag].Invoke();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (OnScrollList.ContainsKey(ScrollTag) && OnScrollList[ScrollTag] != null)
            {
                OnScrollList[ScrollTag].Invoke(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (OnScrollEndList.ContainsKey(ScrollTag) && OnScrollEndList[ScrollTag] != null)
            {
                OnScrollEndList[ScrollTag].Invoke();
            }
        }

        /// <summary>
        /// Unregistering first lets a repeat call with the same tag replace its callbacks instead
        /// of hitting a duplicate-key Add. A null argument leaves that event without a callback, so
        /// RegisterDrag("t", endDrag: f) also drops any earlier begin and drag callbacks for "t".
        /// </summary>
        public static void RegisterDrag(string tag, Action beginDrag = null, Action endDrag = null, Action<PointerEventData> drag = null)
        {
            UnregisterDrag(tag);
            if (beginDrag != null)
            {
                OnScrollStartList.Add(tag, beginDrag);
            }

            if (endDrag != null)
            {
                OnScrollEndList.Add(tag, endDrag);
            }

            if (drag != null)
            {
                OnScrollList.Add(tag, drag);
            }
        }

        public static void UnregisterDrag(string tag)
        {
            if (OnScrollStartList.ContainsKey(tag))
            {
                OnScrollStartList.Remove(tag);
            }
            if (OnScrollEndList.ContainsKey(tag))
            {
                OnScrollEndList.Remove(tag);
            }
            if (OnScrollList.ContainsKey(tag))
            {
                OnScrollList.Remove(tag);
            }
        }
    }
}
