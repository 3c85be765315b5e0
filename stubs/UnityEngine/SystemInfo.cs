// Stand-in for UnityEngine.SystemInfo: the machine the stand-in runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string deviceModel
        {
            // A fixed value in this stub; Unity reports the machine's own model.
            get { return "Desktop"; }
        }

        // Made once and kept beside the PlayerPrefs file.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(PlayerPrefs.Folder, "device-id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(PlayerPrefs.Folder);
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }
}
