// Part of the engine stand-in: Instantiate's copy of an object tree and of its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static Transform TransformOf(Object obj)
        {
            return obj is GameObject go ? go.transform : (obj as Component)?.transform;
        }

        // The fields that Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                fields.AddRange(t.GetFields(AnyInstance).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
            }
            return _fields[type] = fields.ToArray();
        }

        // place, if given, sets where the copy stands before it gets its first messages.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place = null)
        {
            var source = TransformOf(original);
            if (source == null)
            {
                var copy = original.CloneAlone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(source.gameObject, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, map, 0);
                }
            }
            var activeSelf = root.activeSelf;
            root.SetActiveQuietly(false);
            root.IsAsset = false;
            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays);
            }
            else
            {
                root.Scene = SceneManager.CreationScene;
                GameObject.Roots.Add(root);
            }
            place?.Invoke(root.transform);
            root.SetActiveQuietly(activeSelf);
            root.Refresh();
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            foreach (var component in source.Components)
            {
                map[component] = copy.AddQuietly(component.GetType());
            }
            foreach (var child in source.transform.Children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                if (TryCopy(field.GetValue(source), map, depth, out var value))
                {
                    field.SetValue(target, value);
                }
            }
        }

        // References into the copied tree point at the copies; lists and [Serializable] classes are copied, other classes skipped.
        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // Any value type is copied as is, and a null stays null; Unity copies only its own
            // structs and those marked [Serializable], and fills a null field of a serializable
            // class with a new instance.
            if (value == null || value.GetType().IsValueType || value is string)
            {
                return true;
            }
            if (value is Object obj)
            {
                copy = map.TryGetValue(obj, out var mapped) ? mapped : obj;
                return true;
            }
            if (depth > 10)
            {
                return false;
            }
            if (value is Array array)
            {
                var element = array.GetType().GetElementType();
                var items = Array.CreateInstance(element, array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), map, depth + 1, out var item))
                    {
                        items.SetValue(item, i);
                    }
                }
                copy = items;
                return true;
            }
            var listType = value.GetType();
            if (listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(listType);
                foreach (var entry in (IList)value)
                {
                    list.Add(TryCopy(entry, map, depth + 1, out var item) ? item : null);
                }
                copy = list;
                return true;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !value.GetType().FullName.StartsWith("System."))
            {
                // The copy has the value's runtime type; Unity, without [SerializeReference],
                // rebuilds such a value as the field's declared type, dropping a subclass.
                copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, depth + 1);
                return true;
            }
            return false;
        }
    }
}
