/*
 * Narrows the shared WinManager to take UiViewEnum values. Each value is turned into its name
 * string with ToString and handed to the string-based base methods. CloseWindow treats names found
 * in PVEUIMap differently: they are only deactivated. Any other window is looked up by name and
 * closed without animation, and nothing happens if it is not found.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.UiManager
{
    public class CODWindowManager : WinManager
    {
        public CODWindowManager()
        {
            
        }

        public static new CODWindowManager Instance
        {
            get
            {
                // This explicit cast throws InvalidCastException if InstanceWin holds a WinManager
                // that is not a CODWindowManager.
                return (CODWindowManager)InstanceWin;
            }
        }

        public void Open(UiViewEnum uiViewName, object data = null, WindowLayer winLayer = WindowLayer.Window,
            WindowAni ani = WindowAni.DefaultOpen)
        {
            // The window opens through a coroutine started by Utility, not by a direct call.
            Utility.UtilityStartCoroutine(OpenWindow(uiViewName.ToString(), data, winLayer, ani));
        }

        public void InitPreloadFileList()
        {
            // BuildingMenu is queued before StartPreLoadFile runs, so it is part of the preload.
            PreLoadList.Add("BuildingMenu");
            StartPreLoadFile();
        }

        public void CloseUntil(UiViewEnum uiViewEnum, bool isScreen)
        {
            CloseUntil(uiViewEnum.ToString(), isScreen);
        }

        public void CloseWindow(UiViewEnum uiView)
        {
            string uiName = uiView.ToString();
            if (PVEUIMap.ContainsKey(uiName))
            {
            	PVEUIMap[uiName].SetActive(false);
            }
            else
            {
                GameObject modalUi = GetWindowByName(uiName);
                if (modalUi != null)
                {
                    Close(modalUi, WindowAni.CloseAniNone);
                }
            }
        }

        public bool CheckOpenWindow(UiViewEnum uiView)
        {
            return CheckOpenWindow(uiView.ToString());
        }
    }
}
