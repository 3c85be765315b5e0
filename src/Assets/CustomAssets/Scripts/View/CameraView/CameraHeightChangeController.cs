using System;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.CameraView
{
    /// <summary>
    /// Sits on the city's main camera and tells the views when the camera's zoom or turn changes,
    /// so labels and menus over buildings follow it.
    /// </summary>
    public class CameraHeightChangeController : MonoBehaviour
    {
        public static Action CameraHeightChangeAction;
        public static Action CameraRotateChangeAction;

        /// <summary>
        /// The camera's turn, which labels over buildings undo to keep facing it.
        /// </summary>
        public static Vector3 CurCameraEulerAngles { get; private set; }

        /// <summary>
        /// True while the camera is zoomed out so far that only the selected building shows its
        /// name.
        /// </summary>
        public static bool IsHigherThanCamera { get; private set; }

        /// <summary>
        /// 0 at the nearest zoom, 1 at the farthest.
        /// </summary>
        public float CurZoomRate { get; private set; }

        private static CameraHeightChangeController _current;

        /// <summary>
        /// Moves the city's camera over the point, at the height it has.
        /// </summary>
        public static void SetFocusObj(Vector3 point)
        {
            var position = _current.transform.position;
            _current.transform.position = new Vector3(point.x, position.y, point.z);
        }

        /// <summary>
        /// Zooms the city's camera all the way in.
        /// </summary>
        public static void SetCameraNearest()
        {
            _current.CurZoomRate = 0;
            IsHigherThanCamera = false;
            CameraHeightChangeAction?.Invoke();
        }

        protected void Awake()
        {
            _current = this;
        }

        protected void LateUpdate()
        {
            if (transform.localEulerAngles != CurCameraEulerAngles)
            {
                CurCameraEulerAngles = transform.localEulerAngles;
                CameraRotateChangeAction?.Invoke();
            }
        }
    }
}
