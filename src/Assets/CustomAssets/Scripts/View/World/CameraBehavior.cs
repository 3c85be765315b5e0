/*
 * Links the world-map camera to map refreshes and tile selection. Awake caches sibling components,
 * and OnEnable relies on them when it subscribes to the touch controller's drag and pinch events.
 * LateUpdate reloads viewport tiles once the camera has moved far enough. Update treats a short
 * mouse press released off the UI as a tap and selects the ground tile under it. Drag updates, and
 * the auto-scroll that follows a drag, report the ground point at screen centre to MapView.
 * _isOnDragStop decides whether the drag path or the Update path moves the select-tile effect in
 * move-city mode.
 */
using System;
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation._3rdExt.mobile_touch_camera;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View.UiManager;
using BitBenderGames;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class CameraBehavior : MonoBehaviour
    {
        public WorldMapView MapView;
        /// <summary>
        /// Compared with a squared pixel distance, so 20 allows about 4.5 pixels of movement
        /// between press and release.
        /// </summary>
        [SerializeField]
        protected float IgnoreDistance = 20;
        /// <summary>
        /// Only x and z are read: each is the distance along that axis the camera may move before
        /// viewport tiles are reloaded.
        /// </summary>
        [SerializeField]
        protected Vector3 SmoothMoveDelta;

        /// <summary>
        /// Posted with true when a pinch starts and false when it stops.
        /// </summary>
        public static Action<bool> CameraIsRotating;
        private Camera _camera;
        private FocusCameraOnItem _focusCameraOnItem;
        private MobileTouchCamera _mobileTouchCamera;
        private TouchInputController _touchInputController;

        /// <summary>
        /// Camera position at the last UpdateViewportTiles call, the baseline for
        /// CheckCameraPosition.
        /// </summary>
        private Vector3 _lastRefreshTilePosition;

        /// <summary>
        /// Baseline for CheckCameraIsMoving; it moves only when the camera has shifted more than 1
        /// unit.
        /// </summary>
        private Vector3 _lastUpdateCameraPosition;

        /// <summary>
        /// Set once a tap has selected a tile and cleared on the next press; Update runs every
        /// frame after release, so without it the same tap would select again each frame.
        /// </summary>
        private bool _hasSelect;
        private Vector2 _mouseDownPosition;

        /// <summary>
        /// Both frames are checked so that a release on the frame the pointer leaves or enters the
        /// UI is not taken as a map tap.
        /// </summary>
        private bool _lastFrameOverUgui;
        private bool _thisFrameOverUgui;

        /// <summary>
        /// True from a drag stop until the next drag start or tile selection.
        /// </summary>
        private bool _isOnDragStop = false;

        protected void Awake()
        {
            _camera = GetComponent<Camera>();
            _touchInputController = GetComponent<TouchInputController>();
            _mobileTouchCamera = GetComponent<MobileTouchCamera>();
            _focusCameraOnItem = GetComponent<FocusCameraOnItem>();
        }

        public void OnEnable()
        {
            _touchInputController.OnDragStart += OnDragStart;
            _touchInputController.OnDragStop += OnDragStop;
            _touchInputController.OnDragUpdate += OnDragUpdate;
            _touchInputController.OnPinchStart += OnPinchStart;
            _touchInputController.OnPinchStop += OnPinchStop;
            _touchInputController.OnPinchUpdateExtended += OnPinchUpdate;

            // Loads tiles and resets both baselines, so movement is measured from the moment the
            // component is enabled.
            MapView.UpdateViewportTiles();

            _lastRefreshTilePosition = _camera.transform.localPosition;
            _lastUpdateCameraPosition = _camera.transform.localPosition;
        }

        public void OnDisable()
        {
            _touchInputController.OnDragStart -= OnDragStart;
            _touchInputController.OnDragStop -= OnDragStop;
            _touchInputController.OnDragUpdate -= OnDragUpdate;
            _touchInputController.OnPinchStart -= OnPinchStart;
            _touchInputController.OnPinchStop -= OnPinchStop;
            _touchInputController.OnPinchUpdateExtended -= OnPinchUpdate;
        }

        public void FocusOn(Vector3 targetPosition)
        {
            _focusCameraOnItem.FocusCameraOnTarget(targetPosition);
        }

        public void TeleportOn(Vector3 targetPos)
        {
            // Casts a ray through screen centre to the ground and moves the camera by (target -
            // hit), so the target ends up at centre; hit (10,0,5) and target (12,0,5) shift the
            // camera by +2 on x.
            var screenPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
            var pos = _mobileTouchCamera.GetIntersectionPoint(_camera.ScreenPointToRay(screenPos));
            var isSameX = Math.Abs(pos.x - targetPos.x) <= 0.01f; 
            var isSameZ = Math.Abs(pos.z - targetPos.z) <= 0.01f;
            if (isSameX && isSameZ)
            {
                return;
            }

            transform.position = transform.position + (targetPos - pos);
        }

        protected void LateUpdate()
        {
            // LateUpdate runs after every Update of the frame, so the tile check sees this frame's
            // final camera position.
            CheckCameraPosition();
        }

        protected void Update()
        {
            // Moves the select-tile effect only when the camera has moved more than 1 unit since
            // the last check.
            if (CheckCameraIsMoving())
            {
                UpdateSelectTilePostion();
            }
            _lastFrameOverUgui = _thisFrameOverUgui;
            _thisFrameOverUgui = !UguiFingersHoldDefine.NotPointerOverUi();

            // A new press starts a new tap candidate.
            if (Input.GetMouseButtonDown(0))
            {
                _hasSelect = false;
                _mouseDownPosition = Input.mousePosition;
            }
            // No selection while the button is held, while the pointer is or just was over UI, or
            // once this tap has already selected.
            if (Input.GetMouseButton(0) || _lastFrameOverUgui || _thisFrameOverUgui || _hasSelect)
            {
                return;
            }
            // Press at (100,100) and release at (103,103) gives 18, which is within 20 and
            // selects; release at (104,103) gives 25 and is ignored as a drag.
            if (((Vector2)Input.mousePosition - _mouseDownPosition).SqrMagnitude() > IgnoreDistance)
            {
                return;
            }
            Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
            if (_mobileTouchCamera.RaycastGround(ray, out Vector3 result))
            {
                _hasSelect = true;
                MapView.SelectTile(result);
                _isOnDragStop = false;
            }
        }

        private void CheckCameraPosition()
        {
            // Either axis past its threshold triggers a reload; the baseline moves only then, so
            // slow motion builds up until it crosses.
            if (Math.Abs(_camera.transform.localPosition.z - _lastRefreshTilePosition.z) > SmoothMoveDelta.z ||
                Math.Abs(_camera.transform.localPosition.x - _lastRefreshTilePosition.x) > SmoothMoveDelta.x)
            {
                MapView.UpdateViewportTiles();
                _lastRefreshTilePosition = _camera.transform.localPosition;
            }
        }

        private bool CheckCameraIsMoving()
        {
            if (Math.Abs(_lastUpdateCameraPosition.z - _camera.transform.localPosition.z) > 1.0f 
                || Math.Abs(_lastUpdateCameraPosition.x - _camera.transform.localPosition.x) > 1.0f)
            {
                _lastUpdateCameraPosition = _camera.transform.localPosition;
                return true;
            }
            return false;
        }

        private void UpdateSelectTilePostion()
        {
            // Only after a drag has stopped, while auto-scroll carries the camera; during the drag
            // itself MoveViewport moves the effect.
            if (NoObjSingleton<WorldMapData>.Instance.IsMoveCity && _isOnDragStop)
            {
                var screenPos = new Vector2();
                screenPos.x = Screen.width / 2f;
                screenPos.y = Screen.height / 2f;
                var ray = _camera.ScreenPointToRay(screenPos);
                if (_mobileTouchCamera.RaycastGround(ray, out var result))
                {
                    MapView.UpdateSelectTileFx(result);
                }
            }
        }

        private void OnDragStart(Vector3 pos, bool isLongTap)
        {
            CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
            MapView.CancelFocusOnTarget();
            _isOnDragStop = false;
        }

        private void OnDragStop(Vector3 dragStopPos, Vector3 dragFinalMomentum)
        {
            // The coroutine skips one frame before its first IsAutoScrolling check, then follows
            // the scroll each frame until it ends.
            StartCoroutine(UpdateViewWhenAutoScrolling());
            _isOnDragStop = true;
        }

        private IEnumerator UpdateViewWhenAutoScrolling()
        {
            yield return null;
            while (_mobileTouchCamera.IsAutoScrolling)
            {
                MoveViewport();
                yield return null;
            }
        }

        private void OnDragUpdate(Vector3 dragPosStart, Vector3 dragPosCurrent, Vector3 correctionOffset)
        {
            MoveViewport();
        }

        /// <summary>
        /// Turns the ground point at screen centre into a map coordinate for MapView, and moves the
        /// select-tile effect while a drag is still in progress in move-city mode.
        /// </summary>
        private void MoveViewport()
        {
            var point = new Vector2();
            point.x = Screen.width / 2f;
            point.y = Screen.height / 2f;
            var ray = _camera.ScreenPointToRay(point);
            if (_mobileTouchCamera.RaycastGround(ray, out var result))
            {
                var coord = WorldMapHelper.GetCoordByPosition(result);
                MapView.OnMoveViewport(coord, false);
                if (NoObjSingleton<WorldMapData>.Instance.IsMoveCity && !_isOnDragStop)
                {
                    MapView.UpdateSelectTileFx(result);
                }
            }
        }
        
        private void OnPinchStart(Vector3 pinchCenter, float pinchDistance)
        {
            // Other listeners learn that a pinch has begun, and any open building menu is closed.
            Utility.SafePostEvent(CameraIsRotating, true);
            CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
        }
        
        private void OnPinchUpdate(PinchUpdateData pinchUpdateData)
        {

        }
        private void OnPinchStop()
        {
            Utility.SafePostEvent(CameraIsRotating, false);
        }
    }
}
