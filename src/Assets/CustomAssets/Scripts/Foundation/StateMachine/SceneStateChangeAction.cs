/*
 * Swaps additive scenes when an animator state is entered, using inspector tables keyed by the
 * requested scene and the currently active scene. On entry it picks the row whose UnLoadSceneName
 * is the active scene, loads a default scene additively once, optionally raises a loading mask,
 * and starts a coroutine chain. That chain waits for the default scene, then either unloads the
 * old scene or keeps it with listed root objects toggled, loads the target if needed, toggles its
 * root objects, makes it active, raises LoadSceneCompleteEvent and closes the mask. The static
 * fields carry state between behaviours: LastAnimatorState is set on exit and LoadSceneName
 * selects the table.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res.LoadingAssetBundle;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine {

    public class SceneStateChangeAction : StateMachineBehaviour {

        [SerializeField]
        protected string StateName;

        [SerializeField]
        protected List<LoadStateItem> LoadStateItemList;

        /// <summary>
        /// Raised with the scene name once that scene has been made active.
        /// </summary>
        public static System.Action<string> LoadSceneCompleteEvent;
        /// <summary>
        /// Set when any state carrying this behaviour exits; while it is empty OnStateEnter does
        /// nothing, so the first entry never changes scenes.
        /// </summary>
        public static string LastAnimatorState;
        /// <summary>
        /// Guards the one-time additive load of DefaultSceneName.
        /// </summary>
        public static bool IsDefaultSceneLoaded;
        public static string DefaultSceneName = "DefaultLoadScene";
        /// <summary>
        /// Requested target; when empty, the first LoadStateItem's SceneName is used and stored
        /// here.
        /// </summary>
        public static string LoadSceneName;

        /// <summary>
        /// Selected transition, kept across entries: if no row matches the active scene, the
        /// previous selection is used again.
        /// </summary>
        private LoadSceneItem _sceneItem = new LoadSceneItem();

        /// <summary>
        /// One requested scene with its transitions, one per scene that may be active when it is
        /// requested.
        /// </summary>
        [System.Serializable]
        protected class LoadStateItem {
            public string SceneName;
            [SerializeField]
            public List<LoadSceneItem> LoadSceneItemList;
        }

        /// <summary>
        /// One transition from UnLoadSceneName to LoadSceneName; the two Unload lists name root
        /// objects in the old scene to keep active or inactive, the other two name root objects in
        /// the new scene to toggle.
        /// </summary>
        [System.Serializable]
        protected class LoadSceneItem {
            public string UnLoadSceneName;
            public string LoadSceneName;
            public bool CanMask;
            /// <summary>
            /// Seconds to keep the mask after an asynchronous load; when the target is already
            /// loaded the mask closes at once.
            /// </summary>
            public float WaitCloseMaskTime;
            public List<string> ActiveGameObjectList;
            public List<string> DeactiveGameObjectList;
            public List<string> UnloadActiveGameObjectList;
            public List<string> UnloadDeactiveGameObjectList;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            if (string.IsNullOrEmpty(LastAnimatorState)) {
                return;
            }

            if (string.IsNullOrEmpty(LoadSceneName)) {
                // LoadStateItemList must not be empty here, since index 0 is read.
                LoadSceneName = LoadStateItemList[0].SceneName;
            }
            foreach (LoadStateItem loadStateItem in LoadStateItemList) {
                if (LoadSceneName == loadStateItem.SceneName) {
                    foreach (LoadSceneItem loadSceneItem in loadStateItem.LoadSceneItemList) {
                        if (SceneManager.GetActiveScene().name == loadSceneItem.UnLoadSceneName) {
                            _sceneItem = loadSceneItem;
                            // This break leaves only the inner loop, so a later LoadStateItem with
                            // the same SceneName can overwrite the choice.
                            break;
                        }
                    }
                }
            }
            // Both names must be set; the initial empty LoadSceneItem has neither, so nothing
            // happens until a row has matched.
            if (!string.IsNullOrEmpty(_sceneItem.LoadSceneName) && !string.IsNullOrEmpty(_sceneItem.UnLoadSceneName)) {
                if (!IsDefaultSceneLoaded) {
                    // This LoadScene call finishes on a later frame, which is why WaitforUnLoad
                    // polls isLoaded first.
                    SceneManager.LoadScene(DefaultSceneName, LoadSceneMode.Additive);
                    IsDefaultSceneLoaded = true;
                }
                if (_sceneItem.CanMask) {
                    Singleton<SceneLoadManager>.Instance.SetMask(true);
                }
                Utility.UtilityStartCoroutine(WaitforUnLoad(_sceneItem.LoadSceneName, SceneManager.GetSceneByName(DefaultSceneName),
                    LoadSceneCompleteEvent));
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateExit(animator, stateInfo, layerIndex);
            LastAnimatorState = StateName;
        }

        private IEnumerator WaitforUnLoad(string sceneName, Scene defaultScene, System.Action<string> onLoadComplete = null) {
            while (!defaultScene.isLoaded) {
                yield return null;
            }
            bool canUnload = SetUnloadActiveAndDeactiveObj(_sceneItem.UnLoadSceneName);
            if (canUnload) {
                AsyncOperation unloadSceneAsync = SceneManager.UnloadSceneAsync(_sceneItem.UnLoadSceneName);
                Utility.UtilityStartCoroutine(UnloadSceneOperation(unloadSceneAsync, sceneName, defaultScene, onLoadComplete));
            } else {
                LoadScene(sceneName, defaultScene, onLoadComplete);
            }
        }

        /// <summary>
        /// Destroys every root object not listed; listed ones are set active or inactive and stop
        /// the unload. Example: with roots A, B and C and only A in UnloadActiveGameObjectList, A
        /// is activated, B and C are destroyed, and false is returned. Both lists must be non-null.
        /// </summary>
        private bool SetUnloadActiveAndDeactiveObj(string scene) {
            Scene unloadScene = SceneManager.GetSceneByName(scene);
            bool canUnload = true;
            foreach (GameObject gameObject in unloadScene.GetRootGameObjects()) {
                if (_sceneItem.UnloadActiveGameObjectList.Contains(gameObject.name)) {
                    gameObject.SetActive(true);
                    canUnload = false;
                } else if (_sceneItem.UnloadDeactiveGameObjectList.Contains(gameObject.name)) {
                    gameObject.SetActive(false);
                    canUnload = false;
                } else {
                    Object.Destroy(gameObject);
                }
            }
            return canUnload;
        }

        private IEnumerator UnloadSceneOperation(AsyncOperation asyncOperation, string sceneName, Scene defaultScene, System.Action<string> onLoadComplete = null) {
            while (!asyncOperation.isDone) {
                yield return null;
            }
            LoadScene(sceneName, defaultScene, onLoadComplete);
        }

        /// <summary>
        /// When the target is already loaded the mask closes immediately, whatever CanMask and
        /// WaitCloseMaskTime say.
        /// </summary>
        private void LoadScene(string sceneName, Scene defaultScene, System.Action<string> onLoadComplete = null) {
            if (!SceneManager.GetSceneByName(sceneName).isLoaded) {
                AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                Utility.UtilityStartCoroutine(LoadSceneOperation(asyncOperation, sceneName, defaultScene, onLoadComplete));
            } else {
                SetLoadSceneActiveAndDeactiveObj(sceneName);
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
                Utility.SafePostEvent(onLoadComplete, sceneName);
                Singleton<SceneLoadManager>.Instance.SetMask(false);
            }
        }

        private void SetLoadSceneActiveAndDeactiveObj(string scene) {
            Scene loadScene = SceneManager.GetSceneByName(scene);
            foreach (GameObject gameObject in loadScene.GetRootGameObjects()) {
                if (_sceneItem.ActiveGameObjectList.Contains(gameObject.name)) {
                    gameObject.SetActive(true);
                } else if (_sceneItem.DeactiveGameObjectList.Contains(gameObject.name)) {
                    gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Waits until the bundle item reports IsLoaded, then loads the scene additively and
        /// finishes through LoadSceneOperation.
        /// </summary>
        private IEnumerator LoadSceneFromAssetBundle(AssetBundleItem assetBundleItem, string sceneName, Scene defaultScene, System.Action<string> onLoadComplete = null) {
            while (!assetBundleItem.IsLoaded) {
                yield return null;
            }
            AsyncOperation loadAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            Utility.UtilityStartCoroutine(LoadSceneOperation(loadAsync, sceneName, defaultScene, onLoadComplete));
        }

        /// <summary>
        /// Same as the overload above, but waits on an AssetBundleCreateRequest.
        /// </summary>
        private IEnumerator LoadSceneFromAssetBundle(AssetBundleCreateRequest assetBundleCreateRequest, string sceneName, Scene defaultScene, System.Action<string> onLoadComplete = null) {
            while (!assetBundleCreateRequest.isDone) {
                yield return null;
            }
            AsyncOperation loadAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            Utility.UtilityStartCoroutine(LoadSceneOperation(loadAsync, sceneName, defaultScene, onLoadComplete));
        }

        /// <summary>
        /// After the load: toggle objects, make the scene active, raise the event, then close the
        /// mask after WaitCloseMaskTime, but only if CanMask.
        /// </summary>
        private IEnumerator LoadSceneOperation(AsyncOperation asyncOperation, string sceneName, Scene defaultScene, System.Action<string> onLoadComplete = null) {
            while (!asyncOperation.isDone) {
                yield return null;
            }
            SetLoadSceneActiveAndDeactiveObj(sceneName);
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            Utility.SafePostEvent(onLoadComplete, sceneName);
            if (_sceneItem.CanMask) {
                Utility.UtilityStartCoroutine(WaitToCloseMask(_sceneItem.WaitCloseMaskTime));
            }
        }

        private IEnumerator WaitToCloseMask(float waitTime) {
            yield return new WaitForSeconds(waitTime);
            Singleton<SceneLoadManager>.Instance.SetMask(false);
        }

        /// <summary>
        /// Same effect as SetLoadSceneActiveAndDeactiveObj, but tolerates null or empty lists and
        /// walks the roots once per list.
        /// </summary>
        private void SetActiveAndDeactiveObj(string sceneName) {
            if (_sceneItem.ActiveGameObjectList != null && _sceneItem.ActiveGameObjectList.Count > 0) {
                foreach (GameObject gameObject in SceneManager.GetSceneByName(sceneName).GetRootGameObjects()) {
                    if (_sceneItem.ActiveGameObjectList.Contains(gameObject.name)) {
                        gameObject.SetActive(true);
                    }
                }
            }
            if (_sceneItem.DeactiveGameObjectList != null && _sceneItem.DeactiveGameObjectList.Count > 0) {
                foreach (GameObject gameObject in SceneManager.GetSceneByName(sceneName).GetRootGameObjects()) {
                    if (_sceneItem.DeactiveGameObjectList.Contains(gameObject.name)) {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
