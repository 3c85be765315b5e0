// Stand-in for the Mobile Touch Camera asset's input (BitBenderGames.TouchInputController): a drag of the pointer (the terminal's drag moves the mouse) starts, updates and stops a drag; there are no pinches.
using System;
using UnityEngine;

namespace BitBenderGames
{
    public class TouchInputController : MonoBehaviour
    {
        private bool _pressed;
        private bool _dragging;
        private Vector3 _dragStart;

        public event Action<Vector3, bool> OnDragStart;

        public event Action<Vector3, Vector3> OnDragStop;

        public event Action<Vector3, Vector3, Vector3> OnDragUpdate;

        public event Action<Vector3, float> OnPinchStart;

        public event Action OnPinchStop;

        public event Action<PinchUpdateData> OnPinchUpdateExtended;

        /// <summary>
        /// Never raised here, unlike the asset, which raises it for a tap.
        /// </summary>
        public event Action<Vector3, bool, bool> OnInputClick;

        protected void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _pressed = true;
                _dragStart = Input.mousePosition;
            }
            if (_pressed && Input.GetMouseButton(0))
            {
                // Any movement starts the drag, without the asset's start distance, and the
                // long-tap flag is always false.
                if (!_dragging && Input.mousePosition != _dragStart)
                {
                    _dragging = true;
                    OnDragStart?.Invoke(_dragStart, false);
                }
                if (_dragging)
                {
                    OnDragUpdate?.Invoke(_dragStart, Input.mousePosition, Vector3.zero);
                }
            }
            else if (_pressed)
            {
                _pressed = false;
                if (_dragging)
                {
                    _dragging = false;
                    OnDragStop?.Invoke(Input.mousePosition, Vector3.zero);
                }
            }
        }
    }
}
