/*
 * When its animator state is entered, waits DelayTime seconds on a coroutine started through
 * Utility, then writes a random integer from 1 to 3 into the integer parameter named StateString.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine {

    public class DelayRandomSetTrigger : StateMachineBehaviour {
        [SerializeField]
        protected int NextStateId;

        [SerializeField]
        protected float DelayTime;

        [SerializeField]
        protected string StateString = "StateId";

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // A StateMachineBehaviour cannot start coroutines itself; each entry starts a new one,
            // so re-entering during the wait queues another write.
            Utility.UtilityStartCoroutine(DelaySetTriggerCoroutine(animator));
        }

        private System.Collections.IEnumerator DelaySetTriggerCoroutine(Animator animator) {
            yield return new WaitForSeconds(DelayTime);
            // With int arguments Random.Range excludes the maximum, giving 1, 2 or 3.
            int nextStateId = Random.Range(1, 4);
            // The animator may have been destroyed during the wait; Unity's null check covers
            // that.
            if (animator != null && animator.gameObject != null) {
                animator.SetInteger(StateString, nextStateId);
            }
        }
    }
}
