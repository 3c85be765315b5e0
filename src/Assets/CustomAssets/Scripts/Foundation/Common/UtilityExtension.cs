using System;
using System.Collections.Generic;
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
        /// Makes the list at least as long as the data, adding each missing component with addChild.
        /// </summary>
        public static List<T> AddChild<T, TData>(this List<T> list, List<TData> data, T prefab, Transform parent, Func<T, Transform, T> addChild) where T : Component
        {
            while (list.Count < data.Count)
            {
                list.Add(addChild(prefab, parent));
            }
            return list;
        }

        /// <summary>
        /// Shows one component for each datum, processed with it, and hides the ones left over.
        /// </summary>
        public static void RefreshComponentList<T, TData>(this List<T> list, List<TData> data, Action<T, TData> process) where T : Component
        {
            for (var i = 0; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(i < data.Count);
                if (i < data.Count)
                {
                    process(list[i], data[i]);
                }
            }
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

        /// <summary>
        /// Where the rect stands on the canvas at the root of its tree.
        /// </summary>
        public static Vector2 GetCanvasPosition(this RectTransform rect)
        {
            return rect.position - rect.root.position;
        }

        public static Vector2 GetCanvasPositionFromWorldPosition(this Vector3 worldPosition, UnityEngine.Camera camera)
        {
            return Utility.GetCanvasPositionFromWorldPosition(worldPosition, camera);
        }
    }
}
