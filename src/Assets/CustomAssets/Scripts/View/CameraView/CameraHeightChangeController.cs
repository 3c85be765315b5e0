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
