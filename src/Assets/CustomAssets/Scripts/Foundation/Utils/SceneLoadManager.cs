using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    /// <summary>
    /// Moves between the game's scenes. A game scene is loaded beside the scene that holds this
    /// object, and replaces the game scene loaded before it.
    /// </summary>
    public class SceneLoadManager : Singleton<SceneLoadManager>
    {
        private static readonly Dictionary<SceneStateEnum, string> SceneNames = new Dictionary<SceneStateEnum, string>
        {
            { SceneStateEnum.CitySceneEnter, "CityScene" },
            { SceneStateEnum.WorldMapEnter, "WorldMapScene" },
            { SceneStateEnum.EarthEnter, "EarthScene" },
            { SceneStateEnum.PveHomeEnter, "PveHomeScene" },
            { SceneStateEnum.PvpFormationEnter, "FormationScene" },
            { SceneStateEnum.PvpPlaybackEnter, "PVPScene" }
        };

        public static Action<string> LoadSceneCompleteAction;

        public static CodSceneEnums CurrentCodSceneEnums { get; private set; }

        [SerializeField]
        protected GameObject Mask;

        public string CurrentSceneName { get; private set; }

        public string LastSceneName { get; private set; }

        /// <summary>
        /// Loads the scene of that state; the states that complete a scene go back to the scene
        /// before it. A scene name, when given, is loaded instead.
        /// </summary>
        public void LoadScene(SceneStateEnum sceneState, Action<string> onLoadComplete = null, string sceneName = "")
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                sceneName = SceneNames.ContainsKey(sceneState) ? SceneNames[sceneState] : LastSceneName;
            }
            StartCoroutine(LoadSceneCoroutine(sceneName, onLoadComplete));
        }

        /// <summary>
        /// Loads that scene afresh, so that it starts again.
        /// </summary>
        public void ReLoadScene(string sceneName, Action<string> onLoadComplete)
        {
            StartCoroutine(LoadSceneCoroutine(sceneName, onLoadComplete));
        }

        public void SetMask(bool show)
        {
            Mask.SetActive(show);
        }

        private IEnumerator LoadSceneCoroutine(string sceneName, Action<string> onLoadComplete)
        {
            SetMask(true);
            if (!string.IsNullOrEmpty(CurrentSceneName))
            {
                yield return SceneManager.UnloadSceneAsync(CurrentSceneName);
            }
            // The scene loads at the end of this frame.
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            yield return null;
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            if (CurrentSceneName != sceneName)
            {
                LastSceneName = CurrentSceneName;
            }
            CurrentSceneName = sceneName;
            CurrentCodSceneEnums = sceneName == "CityScene" ? CodSceneEnums.CityScene : sceneName == "WorldMapScene" ? CodSceneEnums.WorldMap : CodSceneEnums.None;
            SetMask(false);
            Utility.SafePostEvent(onLoadComplete, sceneName);
            Utility.SafePostEvent(LoadSceneCompleteAction, sceneName);
        }
    }
}
