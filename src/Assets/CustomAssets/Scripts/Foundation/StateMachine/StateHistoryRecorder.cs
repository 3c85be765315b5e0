using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine
{
    /// <summary>
    /// On a state, records each entry into it, so that other behaviours can ask which states came
    /// before on that animator's layer.
    /// </summary>
    public class StateHistoryRecorder : StateMachineBehaviour
    {
        private static readonly Dictionary<KeyValuePair<Animator, int>, List<AnimatorStateInfo>> Histories = new Dictionary<KeyValuePair<Animator, int>, List<AnimatorStateInfo>>();

        /// <summary>
        /// The state entered that many entries ago (0 the latest), or null when none was recorded.
        /// </summary>
        public static AnimatorStateInfo? GetAnimatorStateInfo(Animator animator, int layerIndex, int index)
        {
            List<AnimatorStateInfo> history;
            if (!Histories.TryGetValue(new KeyValuePair<Animator, int>(animator, layerIndex), out history) || history.Count <= index)
            {
                return null;
            }
            return history[history.Count - 1 - index];
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var key = new KeyValuePair<Animator, int>(animator, layerIndex);
            if (!Histories.ContainsKey(key))
            {
                Histories[key] = new List<AnimatorStateInfo>();
            }
            Histories[key].Add(stateInfo);
        }
    }
}
