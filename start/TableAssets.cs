using System;
using System.Collections.Generic;
using System.IO;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Start
{
    /// <summary>
    /// The asset step for the tables: each file under Resources/Gds holds protobuf's JSON mapping
    /// of its table's _ARRAY message, and the game's Gds classes parse that message's bytes.
    /// </summary>
    public static class TableAssets
    {
        /// <summary>
        /// The given Resources folder, else src/Assets/Resources found by walking up from the
        /// current directory.
        /// </summary>
        public static string FindResources(string folder)
        {
            if (!string.IsNullOrEmpty(folder))
            {
                return folder;
            }
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new DirectoryNotFoundException("src/Assets/Resources not found above " + Directory.GetCurrentDirectory());
        }

        /// <summary>
        /// The bytes of every table, keyed by the file name that GdsManager asks for. An empty
        /// file is a table that no job reads and gives empty bytes.
        /// </summary>
        public static Dictionary<string, byte[]> Load(string resources)
        {
            var tables = new Dictionary<string, byte[]>();
            var game = typeof(GdsManager).Assembly;
            foreach (var path in Directory.GetFiles(Path.Combine(resources, "Gds"), "*.json"))
            {
                var name = Path.GetFileNameWithoutExtension(path);
                var json = File.ReadAllText(path);
                if (json.Length == 0)
                {
                    tables.Add(name, new byte[0]);
                    continue;
                }
                var table = name.StartsWith("language_") ? "Language" : name;
                var type = game.GetType("UFramework." + table + "_ARRAY", true);
                var descriptor = (MessageDescriptor)type.GetProperty("Descriptor").GetValue(null);
                tables.Add(name, JsonParser.Default.Parse(json, descriptor).ToByteArray());
            }
            return tables;
        }
    }
}
