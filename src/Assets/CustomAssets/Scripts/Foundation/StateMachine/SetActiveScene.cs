/*
 * On state entry makes the scene named ActiveSceneName the active scene and then passes that name
 * to any OnSceneChanged subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine {

    public class SetActiveScene : StateMachineBehaviour {

        public static Action<string> OnSceneChanged;

        [SerializeField]
        protected string ActiveSceneName;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // The named scene must already be loaded for this to take effect.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(ActiveSceneName));
            if (OnSceneChanged != null) {
                OnSceneChanged(ActiveSceneName);
            }
        }
    }
}
