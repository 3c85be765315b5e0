// Stand-in for UnityEngine.Application: a desktop player whose data folders sit under the PlayerPrefs folder.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string identifier
        {
            get { return "local.game"; }
        }

        public static string persistentDataPath
        {
            get { return Folder("persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Folder("cache"); }
        }

        // Set once Quit is called; the player loop and the terminal stop.
        internal static bool QuitRequested { get; private set; }

        public static void Quit()
        {
            if (!QuitRequested)
            {
                QuitRequested = true;
                PlayerLoop.SendToAll("OnApplicationQuit", null);
            }
        }

        internal static void Reset()
        {
            QuitRequested = false;
        }

        public static void OpenURL(string url)
        {
            // Only logs the link; Unity hands it to the system to open.
            Debug.Log("OpenURL " + url);
        }

        private static string Folder(string name)
        {
            // Unlike Unity's per-platform locations, both data paths lie under the PlayerPrefs
            // folder.
            var folder = Path.Combine(PlayerPrefs.Folder, name);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
