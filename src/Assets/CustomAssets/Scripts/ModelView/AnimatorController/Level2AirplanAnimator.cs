/*
 * Passes an integer to the Animator's "state" parameter; the summary lists 0 to 3 as idle, fly,
 * fly left and fly right.
 */
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.AnimatorController
{
    public class Level2AirplanAnimator : MonoBehaviour
    {
        [SerializeField] protected Animator Animator;

        /// <summary>
        /// idle     0
        /// fly      1
        /// fly_left 2
        /// fly_right3
        /// </summary>
        public void SetState(int state)
        {
            Animator.SetInteger("state", state);
        }
    }
}
