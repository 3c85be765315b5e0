using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    /// <summary>
    /// Holds the scene's UI that follows objects of the world (arrows over units, labels over
    /// buildings): each is loaded from Ui/Follow/ and kept at its target's place on screen.
    /// </summary>
    public class SceneUIManager : Singleton<SceneUIManager>
    {
        private readonly Dictionary<GameObject, FollowParam> _follows = new Dictionary<GameObject, FollowParam>();

        public GameObject AddFollowUI(FollowParam param)
        {
            var prefab = Resources.Load<GameObject>("Ui/Follow/" + param.uiViewName);
            var ui = Utility.AddChildGameObjectAsLastSibling(prefab, transform);
            _follows.Add(ui, param);
            return ui;
        }

        private void LateUpdate()
        {
            var gone = new List<GameObject>();
            foreach (var follow in _follows)
            {
                if (follow.Key == null || follow.Value.Target == null)
                {
                    gone.Add(follow.Key);
                    continue;
                }
                follow.Key.transform.position = follow.Value.FollowCamera.WorldToScreenPoint(follow.Value.Target.transform.position + follow.Value.Offset);
            }
            foreach (var ui in gone)
            {
                _follows.Remove(ui);
            }
        }

        /// <summary>
        /// Where scene UI that fills the screen goes, beside the follow UIs.
        /// </summary>
        public Transform UiRoot()
        {
            return transform;
        }
    }
}
