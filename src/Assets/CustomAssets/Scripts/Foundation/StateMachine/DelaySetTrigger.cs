/*
 * On entering the state, sets the integer parameter StateString to NextStateId after DelayTime
 * seconds; for example 0.5 and 2 set "StateId" to 2 half a second later.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine {

    public class DelaySetTrigger : StateMachineBehaviour {
        [SerializeField]
        protected int NextStateId;

        [SerializeField]
        protected float DelayTime;

        [SerializeField]
        protected string StateString = "StateId";

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // Runs through Utility because a StateMachineBehaviour cannot start coroutines;
            // re-entering during the delay starts a second coroutine, and both write.
            Utility.UtilityStartCoroutine(DelaySetTriggerCoroutine(animator));
        }

        private System.Collections.IEnumerator DelaySetTriggerCoroutine(Animator animator) {
            yield return new WaitForSeconds(DelayTime);
            animator.SetInteger(StateString, NextStateId);
        }
    }
}
