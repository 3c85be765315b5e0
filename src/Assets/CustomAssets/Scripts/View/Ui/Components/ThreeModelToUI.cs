/*
 * Renders a 3D model into a RawImage for UI display. InitDisplayCamera makes a render texture
 * sized to the screen, points ModelCamera at it, shows it on the image and then loads a hero model
 * through UpdateModel. UpdateModel picks the asset path, root scale and ModelSlot offset by model
 * type, loads the prefab asynchronously, replaces whatever sits under ModelSlot, moves the copy to
 * the UI layer and announces it through the static ModelLoadCompleteAction. The component owns the
 * render texture and releases and destroys it before making a new one.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Components
{
    public class ThreeModelToUI : MonoBehaviour
    {
        [SerializeField]
        [Space(50)]
        public Transform ModelSlot;

        [SerializeField]
        protected Camera ModelCamera;

        private RenderTexture _displayRenderTexture;

        /// <summary>
        /// Static, so every instance shares it; subscribers receive the requested model name and
        /// the new instance after each successful load.
        /// </summary>
        public static Action<string, GameObject> ModelLoadCompleteAction;


        /// <summary>
        /// 初始化摄像机，把摄像机的纹理赋值到image上，并加载英雄模型
        /// </summary>
        public void InitDisplayCamera(RawImage displayImg, string modelName = "")
        {
            if (displayImg == null)
            {
                return;
            }

            // The old texture is released and the field set to null first, so the null check below
            // always passes and each call creates a fresh texture. For example, a screen size of
            // 1920x1080 gives a 1920x1080 texture with a 24-bit depth buffer.
            this.ReleaseDisplayRenderTexture();
            if (_displayRenderTexture == null)
            {
                Vector2 size = Singleton<PVESceneCanvas>.Instance.ScreenSize();
                _displayRenderTexture = new RenderTexture((int)size.x, (int)size.y, 24);
            }

            this.ModelCamera.targetTexture = _displayRenderTexture;
            this.ModelCamera.enabled = true;
            displayImg.texture = _displayRenderTexture;
            // SetNativeSize resizes the image's rect to the texture's pixel size, so the image
            // matches the screen size used above.
            displayImg.SetNativeSize();

            // An empty modelName still leaves the camera and image set up, because UpdateModel
            // returns at once without loading anything.
            this.UpdateModel(modelName, UIModelType.Hero);
        }

        /// <summary>
        /// 当纹理发生变化时，需重新设置纹理，清除操作
        /// </summary>
        public void ReleaseDisplayRenderTexture()
        {
            if (_displayRenderTexture != null)
            {
                // Release frees the texture's GPU memory before Destroy removes the object;
                // setting the field to null lets InitDisplayCamera create a new one.
                _displayRenderTexture.Release();
                Destroy(_displayRenderTexture);
                _displayRenderTexture=null;
            }
        }

        /// <summary>
        /// 传入类型加载对应模型
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="modelType"></param>
        /// <param name="childPath">用于偏移模型位置的子节点路径</param>
        public void UpdateModel(string modelName, UIModelType modelType = UIModelType.Hero, string childPath = "")
        {
            if (string.IsNullOrEmpty(modelName))
            {
                return;
            }

            string filePath = string.Empty;
            switch (modelType)
            {
                // Hero, Monster and Weapon resolve the name through FileUtil, and each sets its
                // own root scale and ModelSlot position; Hero shrinks the root to 0.01 of its
                // size.
                case UIModelType.Hero:
                    filePath = FileUtil.GetFileFullPath(modelName);
                    this.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                    this.ModelSlot.transform.localPosition = new Vector3(60f, 23.8f, -160);
                    break;
                case UIModelType.Monster:
                    filePath = FileUtil.GetFileFullPath(modelName);
                    this.transform.localScale = new Vector3(1f, 1f, 1f);
                    this.ModelSlot.transform.localPosition = new Vector3(-15, -131f, -1400);
                    break;
                case UIModelType.Building:
                    // Building uses modelName as the path as given and keeps the scale and slot
                    // position already set; a value outside these four cases leaves filePath
                    // empty, and the load below still runs.
                    filePath = modelName;
                    break;
                case UIModelType.Weapon:
                    filePath = FileUtil.GetFileFullPath(modelName);
                    this.transform.localScale = new Vector3(1, 1f, 1f);
                    this.ModelSlot.transform.localPosition = new Vector3(0f, 100f, -400);
                    break;
            }

            Foundation.Res.Assets.LoadAsync<GameObject>(filePath, delegate (GameObject t)
            {
                // Runs when the load finishes. All existing slot children are destroyed first,
                // even when the load returned null, so a failed load leaves the slot empty.
                // Destroy is deferred to the end of the frame, so it does not disturb this
                // enumeration.
                foreach (Transform child in this.ModelSlot.transform)
                {
                    GameObject.Destroy(child.gameObject);
                }

                if (t != null)
                {
                    GameObject instance = Utility.AddChildGameObjectAsLastSibling(t, this.ModelSlot, null);
                    if (childPath!=string.Empty)
                    {
                        // The child is looked up on the loaded prefab, not on the instance.
                        // Subtracting its local position shifts the model by the opposite of that
                        // offset; for example, a child at (0, 1.5, 0) lowers the instance by 1.5.
                        if (t.transform.Find(childPath) != null)
                        {
                            var target = t.transform.Find(childPath);
                            instance.transform.localPosition -= target.transform.localPosition;
                        }
                    }
                    // The layer change applies to the instance and every descendant.
                    UtilityExtension.ChangeLayersRecursively(instance.transform, "UI");
                    Utility.SafePostEvent(ModelLoadCompleteAction, modelName, instance);
                }
            }, true);
        }

    }
}
