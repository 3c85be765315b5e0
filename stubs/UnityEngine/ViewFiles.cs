// Part of the engine stand-in: builds a prefab from its view file and fills the serialized references that the file leaves empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // A view file is JSON: {"components": ["Full.Type.Name", ...], "children": {"name": {...} or "other/view/path"}}.
    // A component may also be {"type": "Full.Type.Name", "values": {"Field": value}}: the data a scene or prefab holds
    // for that field; a reference, or a list of them, is given as the path of an object from the file's root.
    // An asset field's value is its resource path; a list of serializable objects is a list of JSON objects.
    // "active": false makes an object that starts inactive; "layer": "name" puts it on that layer.
    // A child whose name is a serialized field's name (less a leading "_" or "m_") is what that field points at;
    // a string names another view file, loaded as a prefab. Every other empty reference gets a blank child with the
    // field's component on it (none for an abstract type); lists and arrays are left empty, and strings are "", as the engine
    // serializes them. Of the engine's own
    // components only the fields marked [Placeholder] are filled.
    internal static class ViewFiles
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        internal static GameObject Load(string path)
        {
            var file = Resources.FindFile(path, ".json");
            if (file == null)
            {
                return null;
            }
            using (var json = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var values = new List<KeyValuePair<Component, JsonElement>>();
                var fills = new List<Action>();
                var root = Build(json.RootElement, Path.GetFileName(path), values, fills);
                foreach (var pair in values)
                {
                    SetValues(root, pair.Key, pair.Value);
                }
                fills.ForEach(fill => fill());
                return root;
            }
        }

        private static GameObject Build(JsonElement view, string name, List<KeyValuePair<Component, JsonElement>> values, List<Action> fills)
        {
            var go = NewObject(name);
            if (view.TryGetProperty("active", out var active))
            {
                go.SetActiveQuietly(active.GetBoolean());
            }
            if (view.TryGetProperty("layer", out var layer))
            {
                go.layer = LayerMask.NameToLayer(layer.GetString());
            }
            if (view.TryGetProperty("components", out var components))
            {
                foreach (var component in components.EnumerateArray())
                {
                    if (component.ValueKind == JsonValueKind.String)
                    {
                        go.AddQuietly(FindType(component.GetString()));
                    }
                    else
                    {
                        values.Add(new KeyValuePair<Component, JsonElement>(go.AddQuietly(FindType(component.GetProperty("type").GetString())), component.GetProperty("values").Clone()));
                    }
                }
            }
            var named = new Dictionary<string, Object>();
            if (view.TryGetProperty("children", out var children))
            {
                foreach (var child in children.EnumerateObject())
                {
                    if (child.Value.ValueKind == JsonValueKind.String)
                    {
                        named[child.Name] = Resources.Load<GameObject>(child.Value.GetString());
                    }
                    else
                    {
                        var built = Build(child.Value, child.Name, values, fills);
                        built.transform.SetParent(go.transform, false);
                        named[child.Name] = built;
                    }
                }
            }
            fills.Add(() => Fill(go, named, new HashSet<Type>()));
            return go;
        }

        private static void SetValues(GameObject root, Component component, JsonElement values)
        {
            foreach (var value in values.EnumerateObject())
            {
                var field = Cloner.SerializedFields(component.GetType()).First(f => f.Name == value.Name);
                var type = field.FieldType;
                object result;
                if (IsReference(type))
                {
                    result = Find(root, value.Value.GetString(), type);
                }
                else if (IsReference(ElementType(type)))
                {
                    var items = value.Value.EnumerateArray().Select(item => Find(root, item.GetString(), ElementType(type))).ToList();
                    var list = type.IsArray ? (System.Collections.IList)Array.CreateInstance(type.GetElementType(), items.Count) : (System.Collections.IList)Activator.CreateInstance(type);
                    for (var i = 0; i < items.Count; i++)
                    {
                        if (type.IsArray)
                        {
                            list[i] = items[i];
                        }
                        else
                        {
                            list.Add(items[i]);
                        }
                    }
                    result = list;
                }
                else
                {
                    result = Value(root, type, value.Value);
                }
                field.SetValue(component, result);
            }
        }

        // An asset (a TextAsset, a sprite, ...) is given by its resource path; a list of serializable objects as JSON
        // objects whose references are paths, as above.
        private static object Value(GameObject root, Type type, JsonElement value)
        {
            if (IsReference(type))
            {
                return Find(root, value.GetString(), type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Resources.Load(value.GetString(), type);
            }
            var element = ElementType(type);
            if (element != null && value.ValueKind == JsonValueKind.Array && element.IsClass && element != typeof(string) && element.IsDefined(typeof(SerializableAttribute), false))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in value.EnumerateArray())
                {
                    var instance = Activator.CreateInstance(element);
                    foreach (var property in item.EnumerateObject())
                    {
                        var member = element.GetField(property.Name);
                        member.SetValue(instance, Value(root, member.FieldType, property.Value));
                    }
                    list.Add(instance);
                }
                return list;
            }
            return JsonSerializer.Deserialize(value.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
        }

        private static object Find(GameObject root, string path, Type type)
        {
            var target = path == "" ? root.transform : root.transform.Find(path);
            return type == typeof(GameObject) ? (object)target.gameObject : target.GetComponent(type);
        }

        private static GameObject NewObject(string name)
        {
            var go = new GameObject(name, true);
            go.AddQuietly(typeof(RectTransform));
            return go;
        }

        // chain: the component types on this object and on the objects whose placeholders led here, which stops a loop.
        private static void Fill(GameObject go, Dictionary<string, Object> named, HashSet<Type> chain)
        {
            chain = new HashSet<Type>(chain.Concat(go.Components.Select(c => c.GetType())));
            foreach (var component in go.Components.ToArray())
            {
                foreach (var field in Cloner.SerializedFields(component.GetType()))
                {
                    if (field.DeclaringType.Assembly == typeof(ViewFiles).Assembly && !field.IsDefined(typeof(PlaceholderAttribute), false))
                    {
                        continue;
                    }
                    var type = field.FieldType;
                    if (IsReference(type))
                    {
                        if (field.GetValue(component) as Object == null)
                        {
                            field.SetValue(component, Reference(go, field, named, chain));
                        }
                    }
                    else if (type == typeof(string) && field.GetValue(component) == null)
                    {
                        field.SetValue(component, "");
                    }
                    else if (field.GetValue(component) == null && ElementType(type) != null)
                    {
                        field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                    }
                }
            }
        }

        private static Object Reference(GameObject go, FieldInfo field, Dictionary<string, Object> named, HashSet<Type> chain)
        {
            var type = field.FieldType;
            var name = field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name.TrimStart('_');
            if (named.TryGetValue(field.Name, out var target) || named.TryGetValue(name, out target))
            {
                var targetObject = (GameObject)target;
                return type == typeof(GameObject) ? targetObject : targetObject?.GetComponent(type) ?? targetObject?.AddQuietly(type);
            }
            if (type.IsAbstract || (chain.Contains(type) && !typeof(Transform).IsAssignableFrom(type)))
            {
                return null;
            }
            var placeholder = NewObject(name);
            placeholder.transform.SetParent(go.transform, false);
            if (type == typeof(GameObject))
            {
                return placeholder;
            }
            var component = placeholder.AddQuietly(type);
            Fill(placeholder, new Dictionary<string, Object>(), chain);
            return component;
        }

        private static bool IsReference(Type type)
        {
            return type != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type));
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private static Type FindType(string name)
        {
            if (!_types.TryGetValue(name, out var type))
            {
                var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).Where(t => t != null && typeof(Component).IsAssignableFrom(t)).ToList();
                type = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                _types[name] = type ?? throw new InvalidOperationException("No component type named " + name);
            }
            return type;
        }

        private static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }
    }
}
