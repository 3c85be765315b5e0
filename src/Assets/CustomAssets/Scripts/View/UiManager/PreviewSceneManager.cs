/*
 * Renders one preview model at a time (building, hero, weapon or army) into a UI RawImage. Four
 * serialized sets of root object, model root, camera and pointer responder are keyed by
 * UIModelType in dictionaries rebuilt in OnEnable. SetType activates only the current type's root.
 * When CreateModelEvent fires, CreatModel destroys the previous model and render texture, loads
 * the new model under the current type's model root, and points that type's camera at a new render
 * texture sized to the RawImage. Update turns the model root every frame, either by mouse movement
 * during a drag or slowly on its own.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.View.Building;
using Assets.CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.UiManager
{
    public class PreviewSceneManager : MonoBehaviour
    {
        #region 

        [SerializeField] protected GameObject HeroRoot;
        [SerializeField] protected GameObject WeaponRoot;
        [SerializeField] protected GameObject BuildingRoot;
        [SerializeField] protected GameObject ArmyRoot;

        [SerializeField] protected Transform HeroModelRoot;
        [SerializeField] protected Transform WeaponModelRoot;
        [SerializeField] protected Transform BuildingModelRoot;
        [SerializeField] protected Transform ArmyModelRoot;

        [SerializeField] protected Camera HeroCamera;
        [SerializeField] protected Camera WeaponCamera;
        [SerializeField] protected Camera BuildingCamera;
        [SerializeField] protected Camera ArmyCamera;

        [SerializeField] protected PointerResponser HeroPointerResponser;
        [SerializeField] protected PointerResponser BuildingPointerResponser;
        [SerializeField] protected PointerResponser WeaponPointerResponser;
        [SerializeField] protected PointerResponser ArmyPointerResponser;

        [SerializeField] protected float RotateSpeed;

        #endregion

        /// <summary>
        /// Each dictionary is cleared before it is refilled in OnEnable, because Dictionary.Add
        /// throws on a duplicate key when the manager is enabled again.
        /// </summary>
        private Dictionary<UIModelType, GameObject> _dicTypeRoot = new Dictionary<UIModelType, GameObject>();
        private Dictionary<UIModelType, Transform> _dicModelRoot = new Dictionary<UIModelType, Transform>();
        private Dictionary<UIModelType, Camera> _dicCamera = new Dictionary<UIModelType, Camera>();
        private Dictionary<UIModelType, PointerResponser> _dicPointerResponsers = new Dictionary<UIModelType, PointerResponser>();

        /// <summary>
        /// The loaded model's child named "root", if it has one.
        /// </summary>
        private Transform _modelRotate;
        private GameObject _curModel;
        private RenderTexture _curRt;
        private UIModelType _curType;
        /// <summary>
        /// Set only by drag events that come from the current type's responder.
        /// </summary>
        private bool _draging;

        protected void OnEnable()
        {
            _dicTypeRoot.Clear();
            _dicTypeRoot.Add(UIModelType.Building, BuildingRoot);
            _dicTypeRoot.Add(UIModelType.Hero, HeroRoot);
            _dicTypeRoot.Add(UIModelType.Weapon, WeaponRoot);
            _dicTypeRoot.Add(UIModelType.Army, ArmyRoot);
            _dicModelRoot.Clear();
            _dicModelRoot.Add(UIModelType.Building, BuildingModelRoot);
            _dicModelRoot.Add(UIModelType.Hero, HeroModelRoot);
            _dicModelRoot.Add(UIModelType.Weapon, WeaponModelRoot);
            _dicModelRoot.Add(UIModelType.Army, ArmyModelRoot);
            _dicCamera.Clear();
            _dicCamera.Add(UIModelType.Building, BuildingCamera);
            _dicCamera.Add(UIModelType.Hero, HeroCamera);
            _dicCamera.Add(UIModelType.Weapon, WeaponCamera);
            _dicCamera.Add(UIModelType.Army, ArmyCamera);
            _dicPointerResponsers.Clear();
            _dicPointerResponsers.Add(UIModelType.Building, BuildingPointerResponser);
            _dicPointerResponsers.Add(UIModelType.Hero, HeroPointerResponser);
            _dicPointerResponsers.Add(UIModelType.Weapon, WeaponPointerResponser);
            _dicPointerResponsers.Add(UIModelType.Army, ArmyPointerResponser);

            // Removed in OnDisable, so a disabled manager does not create models or turn them.
            ViewEventHelper.CreateModelEvent += CreatModel;
            PointerResponser.BeginDragEvent += OnBeginDragEvent;
            PointerResponser.EndDragEvent += OnEndDragEvent;

            // Must come after the dictionaries are filled, because SetType indexes _dicTypeRoot.
            SetType(CityView.CurUiModelType);
        }

        protected void OnDisable()
        {
            ViewEventHelper.CreateModelEvent -= CreatModel;
            PointerResponser.BeginDragEvent -= OnBeginDragEvent;
            PointerResponser.EndDragEvent -= OnEndDragEvent;
        }

        /// <summary>
        /// Rotation is about world up and applied per frame, not scaled by time. While dragging,
        /// the angle is -MouseX * RotateSpeed. When idle, it is -0.2 * RotateSpeed, so RotateSpeed
        /// 5 gives -1 degree a frame, which is 60 degrees a second at 60 frames a second.
        /// </summary>
        protected void Update()
        {
            if (_draging)
            {
                var axisX = Input.GetAxis("Mouse X");
                _dicModelRoot[_curType].Rotate(Vector3.up, -axisX * RotateSpeed, Space.World);
            }
            else
            {
                _dicModelRoot[_curType].Rotate(Vector3.up, -0.2f * RotateSpeed, Space.World);
            }
        }

        #region pointerResponser events
        /// <summary>
        /// Drag events from the other types' responders, which may sit in inactive roots, are
        /// ignored.
        /// </summary>
        private void OnEndDragEvent(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 == _dicPointerResponsers[_curType])
                _draging = false;
        }

        private void OnBeginDragEvent(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 == _dicPointerResponsers[_curType])
                _draging = true;
        }
        #endregion

        /// <summary>
        /// All four roots are deactivated and then only the chosen one is activated. A type missing
        /// from the dictionary throws KeyNotFoundException.
        /// </summary>
        public void SetType(UIModelType type)
        {
            _curType = type;
            foreach (var go in _dicTypeRoot.Values)
            {
                go.SetActive(false);
            }
            _dicTypeRoot[_curType].SetActive(true);
        }

        /// <summary>
        /// Release runs first, so if the load returns null the previous model is already gone and
        /// nothing new is shown.
        /// </summary>
        private void CreatModel(string modelName, RawImage rawImage)
        {
            Release();
            var path = FileUtil.GetFileFullPath(modelName);
            var model = Foundation.Res.Assets.Load<Transform>(path);
            if (model == null)
                return;

            // The new model is placed under the model root of the current type, which is what
            // Update rotates.
            _curModel = model.AddChildAsLastSibling(_dicModelRoot[_curType]).gameObject;
            _curModel.transform.localScale = Vector3.one;
            _curModel.transform.ChangeLayersRecursively("UI");
            _modelRotate = _curModel.transform.Find("root");
            if (_modelRotate != null)
            {
                // Only the x of the child's local position is zeroed. Its y and z are kept.
                _modelRotate.transform.localPosition =
                    new Vector3(0, _modelRotate.transform.localPosition.y, _modelRotate.transform.localPosition.z);
            }

            UpdateRt(rawImage);
        }

        /// <summary>
        /// The size is truncated from the RawImage rect, so a 512.6 by 300.2 rect gives a 512 by
        /// 300 texture with a 24-bit depth buffer. The camera is enabled only after its target
        /// texture is set.
        /// </summary>
        private void UpdateRt(RawImage rawImage)
        {
            _curRt = new RenderTexture((int) rawImage.rectTransform.rect.width, (int) rawImage.rectTransform.rect.height,
                24);

            _dicCamera[_curType].targetTexture = _curRt;
            rawImage.texture = _curRt;
            _dicCamera[_curType].enabled = true;
        }

        /// <summary>
        /// The render texture is released, then destroyed, then nulled, so a second call skips it.
        /// </summary>
        private void Release()
        {
            if (_curModel != null)
            {
                UnityEngine.Object.Destroy(_curModel);
            }

            if (_curRt != null)
            {
                _curRt.Release();
                UnityEngine.Object.Destroy(_curRt);
                _curRt = null;
            }
        }
    }
}
