/*
 * Picks which start-up panel to show when the scene starts. The native loading splash is removed
 * first. Only a build marked as release shows the loading panel; every other case shows the
 * server-selection panel.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.CustomAssets.Scripts.Foundation;
using Assets.CustomAssets.Scripts.Foundation.NativeCaller;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.View.UiManager;

namespace Assets.CustomAssets.Scripts.View.Loading
{
    public class StartServerManager : MonoBehaviour
    {
	    [SerializeField]
        protected GameObject SelectServerRoot;

        [SerializeField]
        protected GameObject LoadingRoot;

        protected void Start()
        {
            ReleaseOrDebug();
        }

        private void ReleaseOrDebug()
        {
            var nativeController = NoObjSingleton<NativeController>.Instance;
            nativeController.DestoryLoadingSplash();

            // IsRelease is nullable. An unset value and false both fall through to
            // SelectServerRoot. Only an explicit true activates LoadingRoot and returns early, so
            // the two roots are never both turned on here.
            if (SystemGlobalSettings.IsRelease.HasValue)
            {
                var isRelease = SystemGlobalSettings.IsRelease.Value;
                if (isRelease)
                {
                    LoadingRoot.SetActive(true);
                    return;
                }
            }
            SelectServerRoot.SetActive(true);
        }
    }
}
