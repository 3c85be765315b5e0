using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI
{
    /// <summary>
    /// Opens windows by name from their prefabs (found through FileUtil) under one root object per
    /// layer, keeps the open windows of each layer in opening order, and closes them. A window of
    /// the SinglePVEUI layer is kept in PVEUIMap, so that opening it again shows the same object.
    /// </summary>
    public class WinManager : MonoBehaviour
    {
        public static WinManager InstanceWin { get; private set; }

        protected readonly List<string> PreLoadList = new List<string>();

        protected readonly Dictionary<string, GameObject> PVEUIMap = new Dictionary<string, GameObject>();

        private readonly Dictionary<WindowLayer, Transform> _roots = new Dictionary<WindowLayer, Transform>();

        private readonly Dictionary<WindowLayer, List<GameObject>> _windows = new Dictionary<WindowLayer, List<GameObject>>();

        protected virtual void Awake()
        {
            InstanceWin = this;
            foreach (WindowLayer layer in Enum.GetValues(typeof(WindowLayer)))
            {
                var root = new GameObject(layer.ToString());
                root.transform.SetParent(transform, false);
                _roots[layer] = root.transform;
                _windows[layer] = new List<GameObject>();
            }
        }

        /// <summary>
        /// Loads the prefab, then opens the window on top of its layer and hands its model view the
        /// data. A window that is open already is closed first, so that the new one shows the new
        /// data from its first refresh; a SinglePVEUI window is shown again instead.
        /// </summary>
        public IEnumerator OpenWindow(string windowName, object data, WindowLayer layer, WindowAni ani)
        {
            GameObject prefab = null;
            yield return Res.Assets.LoadAsync<GameObject>(FileUtil.GetFileFullPath(windowName), loaded => prefab = loaded);
            GameObject window;
            if (!PVEUIMap.TryGetValue(windowName, out window))
            {
                var open = GetWindowByName(windowName);
                if (open != null)
                {
                    Close(open, WindowAni.CloseAniNone);
                }
                window = Instantiate(prefab, _roots[layer]);
                window.name = windowName;
                if (layer == WindowLayer.SinglePVEUI)
                {
                    PVEUIMap[windowName] = window;
                }
                else
                {
                    _windows[layer].Add(window);
                }
            }
            window.SetActive(true);
            window.GetComponent<WindowModelViewBase>().SetData(data);
        }

        public GameObject GetWindowByName(string windowName)
        {
            var window = _windows.Values.SelectMany(w => w).FirstOrDefault(w => w.name == windowName);
            GameObject single;
            if (window == null && PVEUIMap.TryGetValue(windowName, out single))
            {
                window = single;
            }
            return window;
        }

        public bool CheckOpenWindow(string windowName)
        {
            var window = GetWindowByName(windowName);
            return window != null && window.activeSelf;
        }

        public void Close(GameObject window, WindowAni ani)
        {
            foreach (var windows in _windows.Values)
            {
                windows.Remove(window);
            }
            PVEUIMap.Remove(window.name);
            Destroy(window);
        }

        /// <summary>
        /// Closes the top windows of the Window layer (isScreen) or of the Popup layer until the
        /// named one is on top; all of them when it is not open.
        /// </summary>
        public void CloseUntil(string windowName, bool isScreen)
        {
            var windows = _windows[isScreen ? WindowLayer.Window : WindowLayer.Popup];
            while (windows.Count > 0 && windows[windows.Count - 1].name != windowName)
            {
                Close(windows[windows.Count - 1], WindowAni.CloseAniNone);
            }
        }

        /// <summary>
        /// Closes the window on top: the top of the Popup layer, else the top of the Window layer.
        /// </summary>
        public void ClosePopup()
        {
            var popup = GetPopupScreen() ?? GetCurrentScreen();
            if (popup != null)
            {
                Close(popup, WindowAni.CloseAniNone);
            }
        }

        public void CloseAllPopup()
        {
            CloseLayers(WindowLayer.Popup);
        }

        public void CloseAllWindowAndPopup()
        {
            CloseLayers(WindowLayer.Window, WindowLayer.Popup);
        }

        public void CloseAll()
        {
            CloseLayers((WindowLayer[])Enum.GetValues(typeof(WindowLayer)));
            foreach (var window in PVEUIMap.Values.ToList())
            {
                Close(window, WindowAni.CloseAniNone);
            }
        }

        /// <summary>
        /// The top window of the Window layer, or null.
        /// </summary>
        public GameObject GetCurrentScreen()
        {
            return _windows[WindowLayer.Window].LastOrDefault();
        }

        /// <summary>
        /// The top window of the Popup layer, or null.
        /// </summary>
        public GameObject GetPopupScreen()
        {
            return _windows[WindowLayer.Popup].LastOrDefault();
        }

        /// <summary>
        /// Loads the prefabs named in PreLoadList, so that their windows open from loaded assets.
        /// </summary>
        protected void StartPreLoadFile()
        {
            foreach (var windowName in PreLoadList)
            {
                Res.Assets.Load<GameObject>(FileUtil.GetFileFullPath(windowName));
            }
        }

        private void CloseLayers(params WindowLayer[] layers)
        {
            foreach (var layer in layers)
            {
                foreach (var window in _windows[layer].ToList())
                {
                    Close(window, WindowAni.CloseAniNone);
                }
            }
        }
    }
}
