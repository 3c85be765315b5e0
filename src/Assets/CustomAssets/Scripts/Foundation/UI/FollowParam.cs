using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    /// <summary>
    /// What SceneUIManager.AddFollowUI needs: the UI to load, the object it follows, the camera
    /// that sees it and its offset from that object.
    /// </summary>
    public class FollowParam
    {
        public string uiViewName;
        public GameObject Target;
        public UnityEngine.Camera FollowCamera;
        public Vector3 Offset;
    }
}
