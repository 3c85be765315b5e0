// Stand-in for UnityEngine.Resources: loads from a folder of plain files; art is a blank placeholder, a prefab a view file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private static string _folder;

        // The folder that resource paths are relative to; by default src/Assets/Resources above the current directory.
        public static string Folder
        {
            get { return _folder ?? (_folder = FindDefaultFolder()); }
            set
            {
                _folder = value;
                _loaded.Clear();
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return FindFile(path, ".json") != null ? Load(path, typeof(GameObject)) : Load(path, typeof(TextAsset));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = FindFolder(path);
            if (folder == null)
            {
                return new T[0];
            }
            return Directory.GetFiles(folder)
                .Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
                .Select(name => Load<T>(path + "/" + name)).Where(a => a != null).ToArray();
        }

        // Like Unity's, resource paths ignore case. With no extension, any file of that name will do.
        internal static string FindFile(string path, string extension)
        {
            var folder = FindFolder(Path.GetDirectoryName(path));
            var name = Path.GetFileName(path) + extension;
            return folder == null ? null : Directory.GetFiles(folder)
                .Where(f => string.Equals(extension == null ? Path.GetFileNameWithoutExtension(f) : Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        internal static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            }
            var key = type.FullName + ":" + path.ToLowerInvariant();
            if (!_loaded.TryGetValue(key, out var asset))
            {
                asset = Read(path, type);
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                    _loaded[key] = asset;
                }
            }
            return asset;
        }

        private static Object Read(string path, Type type)
        {
            if (type == typeof(GameObject))
            {
                return ViewFiles.Load(path);
            }
            if (type == typeof(TextAsset))
            {
                var file = FindFile(path, null);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file));
            }
            // Any other type gives a new blank placeholder whether or not a file exists at the
            // path, unlike Unity, which gives null for a missing asset.
            return (Object)Activator.CreateInstance(type, true);
        }

        private static string FindFolder(string path)
        {
            var folder = Folder;
            foreach (var part in path.Split('/', '\\').Where(p => p.Length > 0))
            {
                folder = Directory.Exists(folder) ? Directory.GetDirectories(folder).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) : null;
                if (folder == null)
                {
                    return null;
                }
            }
            return Directory.Exists(folder) ? folder : null;
        }

        private static string FindDefaultFolder()
        {
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                var folder = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(folder))
                {
                    return folder;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }
    }
}
