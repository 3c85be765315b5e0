/*
 * Shows one weapon's name, upgrade level and power, plus either a 2D sprite or a 3D model that a
 * camera renders into a RenderTexture displayed by a RawImage. Each time the box is enabled, a
 * texture sized to the RawImage's rect is created and given to both the camera and the image; it
 * is released on disable. SetData fills the texts and, unless VersionBranch.IsFuture, loads the
 * model under ModelRoot and keeps its "root" child for Update to spin. Dragging on the
 * PointerResponser switches the spin from a constant slow turn to following horizontal mouse
 * movement.
 */
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using CustomAssets.Scripts.Foundation.VersionBranch;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.View.Components;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponModelBox : MonoBehaviour
    {
        [SerializeField]
        protected Text WeaponName;

        [SerializeField]
        protected Text UpgradeTxt;

        [SerializeField]
        protected Text PowerTxt;

        /// <summary>
        /// 模型图片
        /// </summary>
        [SerializeField]
        protected RawImage Img;

        /// <summary>
        /// 2d武器图
        /// </summary>
        [SerializeField]
        protected Image ImgWeapon;

        [SerializeField]
        protected Camera Cam;

        [SerializeField]
        protected Transform ModelRoot;

        [SerializeField]
        protected PointerResponser PointerResponser;

        /// <summary>
        /// Degrees-per-frame multiplier for both rotation modes; the idle spin uses 0.2 of it, so a
        /// RotateSpeed of 5 turns the model 1 degree each frame.
        /// </summary>
        [SerializeField]
        protected float RotateSpeed;

        private WeaponInfo _wi;
        private RenderTexture _tmpTexture;
        private Transform _model;
        /// <summary>
        /// The loaded model's "root" child, which Update rotates; while it is null, Update does
        /// nothing.
        /// </summary>
        private Transform _modelRotate;
        /// <summary>
        /// True between the begin-drag and end-drag events of this box's own PointerResponser.
        /// </summary>
        private bool _draging;

        private void OnEnable()
        {
            // The texture is rebuilt on every enable, so it takes the RawImage's current rect
            // size.
            InitRenderTexture();
            PointerResponser.BeginDragEvent += OnBeginDragEvent;
            PointerResponser.EndDragEvent += OnEndDragEvent;
        }

        private void OnDisable()
        {
            // Unsubscribing mirrors OnEnable, so repeated enable and disable cycles never stack
            // duplicate handlers.
            PointerResponser.BeginDragEvent -= OnBeginDragEvent;
            PointerResponser.EndDragEvent -= OnEndDragEvent;
            if (_tmpTexture != null)
            {
                // Release frees the texture's GPU memory before Destroy removes the asset object.
                _tmpTexture.Release();
                Destroy(_tmpTexture);
                _tmpTexture = null;
            }
        }

        protected void Update()
        {
            // In the IsFuture branch, SetData hides the RawImage and shows a sprite instead, so
            // there is no model to turn.
            if (VersionBranch.IsFuture)
            {
                return;
            }
            if (_modelRotate == null)
            {
                return;
            }
            if (_draging)
            {
                float mx = Input.GetAxis("Mouse X");
                // The rotation is about world up, so the model spins level however its root is
                // tilted, and the sign is flipped against the axis value.
                _modelRotate.Rotate(Vector3.up, -mx * RotateSpeed, Space.World);
            }
            else
            {
                _modelRotate.Rotate(Vector3.up, -0.2f * RotateSpeed, Space.World);
            }
        }

        private void OnEndDragEvent(PointerResponser arg1, UnityEngine.EventSystems.PointerEventData arg2)
        {
            // The sender is compared with this box's responser before the drag state changes.
            if (arg1 == PointerResponser)
            {
                _draging = false;
            }
        }

        private void OnBeginDragEvent(PointerResponser arg1, UnityEngine.EventSystems.PointerEventData arg2)
        {
            if (arg1 == PointerResponser)
            {
                _draging = true;
            }
        }

        public void SetData(WeaponInfo wi)
        {
            // A null weapon clears only the name; the other texts, the images and any loaded model
            // keep their previous content.
            if (wi == null)
            {
                WeaponName.text = string.Empty;
                return;
            }
            _wi = wi;
            //显示武器的名字
            UFramework.WeaponBasic config = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(wi.WeaponConfigId);
            WeaponName.text = LangUtil.GetString(config.Name);
            WeaponName.color = CODUtil.GetColorByRare(_wi.getCurrentQuality());
            // For example, level 3 shows " + 3", while level 0 hides the text.
            UpgradeTxt.text = " + " + _wi.WeaponLevel.ToString();
            UpgradeTxt.gameObject.SetActive(_wi.WeaponLevel > 0);
            int pow = wi.GetCurrentPower();
            PowerTxt.text = pow.ToString();
            if (VersionBranch.IsFuture)
            {
                Img.gameObject.SetActive(false);
                if (ImgWeapon!=null)
                {
                    ImgWeapon.sprite = CODUtil.GetCommonSpriteByName(config.ModelName);
                }
            }
            else
            {
                if (ImgWeapon!=null)
                {
                    ImgWeapon.gameObject.SetActive(false);
                }
                CreatModel(config.ModelName);
                // After the model is built, an event carrying the model name and the RawImage is
                // posted.
                Utility.SafePostEvent(ViewEventHelper.CreateModelEvent, config.ModelName, Img);
            }
        }

        private void CreatModel(string modelName)
        {
            // The previous model is destroyed first, so only one model sits under ModelRoot.
            if (_model != null)
            {
                Destroy(_model.gameObject);
                _model = null;
            }
            // If the load fails, the method returns with _model null and no new model.
            var tempObj = Foundation.Res.Assets.Load<Transform>(FileUtil.GetFileFullPath(modelName));
            if (tempObj == null)
            {
                return;
            }
            _model = Utility.AddChildAsLastSibling(tempObj, ModelRoot, null);
            _model.transform.localScale = Vector3.one;
            _model.transform.ChangeLayersRecursively("UI");
            _modelRotate = _model.Find("root");
            // Zeroing the root's local x centres the model horizontally, while its authored height
            // and depth are kept.
            _modelRotate.transform.localPosition = new Vector3(0, _modelRotate.transform.localPosition.y,
                _modelRotate.transform.localPosition.z);
            // An optional "root/PostionTran" child acts as a per-model offset: its local position
            // becomes the whole model's local position under ModelRoot.
            Transform postionTrans = _model.Find("root/PostionTran");
            if (postionTrans != null)
            {
                _model.localPosition = postionTrans.localPosition;
            }
        }

        private void InitRenderTexture()
        {
            ReleaseRenderTexture();
            // The 24-bit depth buffer lets the camera depth-test the 3D model; the int casts
            // truncate the size, so a 200.7 by 120.4 rect gives a 200 by 120 texture.
            _tmpTexture = new RenderTexture((int)Img.rectTransform.rect.width, (int)Img.rectTransform.rect.height, 24);
            Cam.targetTexture = _tmpTexture;
            Img.texture = _tmpTexture;
            Cam.enabled = true;
        }

        private void ReleaseRenderTexture()
        {
            if (_tmpTexture != null)
            {
                _tmpTexture.Release();
                Destroy(_tmpTexture);
                _tmpTexture = null;
            }
        }
    }
}
