using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    /// <summary>
    /// Passes the pointer events that reach its object on to static events, with itself as the
    /// sender; every listener hears every responser and compares the sender with its own.
    /// </summary>
    public class PointerResponser : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static event Action<PointerResponser, PointerEventData> PointerClickEvent;
        public static event Action<PointerResponser, PointerEventData> PointerDownEvent;
        public static event Action<PointerResponser, PointerEventData> PointerUpEvent;
        public static event Action<PointerResponser, PointerEventData> BeginDragEvent;
        public static event Action<PointerResponser, PointerEventData> DragEvent;
        public static event Action<PointerResponser, PointerEventData> EndDragEvent;

        /// <summary>
        /// Whether a press here also counts as a press on the scene, which pans the camera.
        /// </summary>
        public bool EnablePressOnScene { get; set; } = true;

        public void OnPointerClick(PointerEventData eventData)
        {
            PointerClickEvent?.Invoke(this, eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerDownEvent?.Invoke(this, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            PointerUpEvent?.Invoke(this, eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            BeginDragEvent?.Invoke(this, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            DragEvent?.Invoke(this, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            EndDragEvent?.Invoke(this, eventData);
        }
    }
}
