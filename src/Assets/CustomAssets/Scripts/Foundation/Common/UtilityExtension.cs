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
        /// The first object of that name under root, at any depth, searched child by child; null
        /// when there is none.
        /// </summary>
        public static Transform FindChildDeep(this Transform root, string name)
        {
            foreach (Transform child in root)
            {
                var found = child.name == name ? child : child.FindChildDeep(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
