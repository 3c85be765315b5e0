/*
 * On entering the state, calls the method named Message on every component of the animator's
 * GameObject; DontRequireReceiver means no error when none defines it.
 */
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine {

    public class SendMessageWhenEnter : StateMachineBehaviour {
        [SerializeField]
        protected string Message;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            animator.gameObject.SendMessage(Message, SendMessageOptions.DontRequireReceiver);
        }
    }
}
