using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    public static class UtilityExtension
    {
        /// <summary>
        /// Puts the object and everything under it on the named layer.
        /// </summary>
        public static void ChangeLayersRecursively(this Transform root, string layerName)
        {
            root.gameObject.layer = LayerMask.NameToLayer(layerName);
            foreach (Transform child in root)
            {
                child.ChangeLayersRecursively(layerName);
            }
        }

        /// <summary>
        /// Instantiates the prefab as the last child of the parent.
        /// </summary>
        public static T AddChildAsLastSibling<T>(this T prefab, Transform parent) where T : Component
        {
            return Utility.AddChildAsLastSibling(prefab, parent);
        }

        /// <summary>
        /// Instantiates the prefab as the last child of the parent, under the given name if there is one.
        /// </summary>
        public static T AddChildAsLastSibling<T>(this T prefab, Transform parent, string name) where T : Component
        {
            return Utility.AddChildAsLastSibling(prefab, parent, name);
        }

        /// <summary>
        /// Instantiates the prefab as the first child of the parent, under the given name if there is one.
        /// </summary>
        public static T AddChildAsFirstSibling<T>(this T prefab, Transform parent, string name = null) where T : Component
        {
            var child = Utility.AddChildAsLastSibling(prefab, parent, name);
            child.transform.SetAsFirstSibling();
            return child;
        }
    }
}
