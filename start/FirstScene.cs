using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Model;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The root objects that the first scene holds, with the scene's data for them: the game's
    /// tables, the UI root with the window manager, the game's managers, the debug menu (shown in a
    /// debug build) and the loading screen.
    /// </summary>
    public static class FirstScene
    {
        public static void Build(Dictionary<string, byte[]> tables)
        {
            var gameMain = new GameObject("GameMain");
            gameMain.SetActive(false);
            var textAssets = tables.Select(table => new TextAsset(table.Value) { name = table.Key }).ToList();
            typeof(GameMain).GetField("GdsTextAssets", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(gameMain.AddComponent<GameMain>(), textAssets);
            gameMain.SetActive(true);
            Instantiate("Ui/UiRoot", "UiRoot");
            Instantiate("Ui/Managers", "Managers");
            Instantiate("Ui/DebugMenu", "DebugMenu").transform.Find("DebugMenuController").gameObject.SetActive(Debug.isDebugBuild);
            Instantiate("Ui/Loading", "Loading").transform.Find("LoadingAnimator").gameObject.AddComponent<LoadingAnimatorHost>();
        }

        private static GameObject Instantiate(string path, string name)
        {
            var root = Object.Instantiate(Resources.Load<GameObject>(path));
            root.name = name;
            return root;
        }
    }
}
