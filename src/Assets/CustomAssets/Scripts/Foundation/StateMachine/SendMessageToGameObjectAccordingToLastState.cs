/*
 * On state entry sends configured messages to named GameObjects, each group optionally gated on
 * the animator's previous state. Names resolve through GetGameObjectFunc, which defaults to
 * RegisterGameObjectWithName.Get, and each message goes out through Utility.SendMessage.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine {

    public class SendMessageToGameObjectAccordingToLastState : StateMachineBehaviour {
        [System.Serializable]
        public class LastStateGameObjectMessageInfos {
            public string LastStateName;
            public GameObjectMessageInfo[] GameObjectMessageInfos;
        }

        [System.Serializable]
        public class GameObjectMessageInfo {
            public string GameObjectName;
            public string Message;
        }

        [SerializeField]
        protected LastStateGameObjectMessageInfos[] EnterLastStateGameObjectMessageInfoses;

        /// <summary>
        /// Static and assignable, so one assignment changes the lookup for every instance.
        /// </summary>
        public static System.Func<string, GameObject> GetGameObjectFunc = RegisterGameObjectWithName.Get;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            SendMessage(animator, layerIndex, EnterLastStateGameObjectMessageInfoses);
        }

        private static void SendMessage(Animator animator, int layerIndex,
            LastStateGameObjectMessageInfos[] lastStateGameObjectMessageInfoses) {
            // Groups are checked independently, so several can send on a single entry.
            foreach (LastStateGameObjectMessageInfos lastStateGameObjectMessageInfose in lastStateGameObjectMessageInfoses) {
                string lastStateName = lastStateGameObjectMessageInfose.LastStateName;
                // An empty LastStateName sends the group no matter which state came before.
                if (string.IsNullOrEmpty(lastStateName)) {
                    SendMessage(lastStateGameObjectMessageInfose);
                } else {
                    // Asks StateHistoryRecorder for this layer's entry at index 1; a null result
                    // sends nothing. IsName accepts a plain state name or a layer-qualified path
                    // such as "Base Layer.Idle".
                    AnimatorStateInfo? lastStateInfo = StateHistoryRecorder.GetAnimatorStateInfo(animator, layerIndex, 1);
                    if (lastStateInfo != null && lastStateInfo.Value.IsName(lastStateName)) {
                        SendMessage(lastStateGameObjectMessageInfose);
                    }
                }
            }
        }

        private static void SendMessage(LastStateGameObjectMessageInfos lastStateGameObjectMessageInfos) {
            foreach (GameObjectMessageInfo gameObjectMessageInfo in lastStateGameObjectMessageInfos.GameObjectMessageInfos) {
                Utility.SendMessage(GetGameObjectFunc, gameObjectMessageInfo.GameObjectName, gameObjectMessageInfo.Message);
            }
        }
    }
}
