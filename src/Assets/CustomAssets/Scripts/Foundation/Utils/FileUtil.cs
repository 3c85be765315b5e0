using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    /// <summary>
    /// Finds a resource's full path from its file name, in the list of resource paths (one a line)
    /// that LoadPathFile reads.
    /// </summary>
    public static class FileUtil
    {
        private static Dictionary<string, string> _paths = new Dictionary<string, string>();

        public static void LoadPathFile(string path)
        {
            var paths = new Dictionary<string, string>();
            var lines = Res.Assets.Load<TextAsset>(path).text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                paths[line.Substring(line.LastIndexOf('/') + 1)] = line;
            }
            _paths = paths;
        }

        /// <summary>
        /// Null when the list has no file of that name.
        /// </summary>
        public static string GetFileFullPath(string fileName)
        {
            string path;
            _paths.TryGetValue(fileName, out path);
            return path;
        }
    }
}
