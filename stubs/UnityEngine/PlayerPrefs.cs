// Stand-in for UnityEngine.PlayerPrefs: keys and values kept in a JSON file in the folder that Folder names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _folder;

        // By default the folder that the UNITY_PREFS_DIR environment variable names, else "prefs" in the current directory.
        public static string Folder
        {
            get { return _folder ?? (_folder = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "prefs")); }
            set
            {
                _folder = value;
                _values = null;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Folder, "prefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            // Values are kept as text, so GetString on a key set by SetInt gives its digits; Unity
            // keeps the type and gives the default.
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        private static void Set(string key, string value)
        {
            // Each set rewrites the whole file at once; Unity keeps changes until Save or quit.
            Values[key] = value;
            Save();
        }
    }
}
