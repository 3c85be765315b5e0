/*
 * Drives an idle animation variation through the Animator integer parameter "IdleState". Entering
 * the state whose StateIndex equals DefaultStateIndex writes the default value, then after a
 * random delay writes a randomly chosen entry of ActionStateIndexList. Leaving any state whose
 * StateIndex differs from the default writes the default value back.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.StateMachine
{
    public class PveHeroSelectViewStateMachine : StateMachineBehaviour
    {
        public int[] ActionStateIndexList;
        public float ChangeStateTimeMax;
        public float ChangeStateTimeMin;
        public int DefaultStateIndex;

        public int StateIndex;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            if (StateIndex == DefaultStateIndex)
            {
                animator.SetInteger("IdleState", DefaultStateIndex);

                // Unity's float Random.Range includes both ends, so the delay can be exactly
                // ChangeStateTimeMin or ChangeStateTimeMax.
                var randomChangeTime = Random.Range(ChangeStateTimeMin, ChangeStateTimeMax);
                Utility.DoSomethingAfterSeconds(randomChangeTime, () =>
                {
                    // The Animator may be destroyed during the delay, and Unity's == null check is
                    // also true for destroyed objects.
                    if (animator == null)
                        return;

                    var stateIndexCount = ActionStateIndexList.Length;
                    // The int overload excludes the upper bound, so a list of length 3 yields
                    // index 0, 1 or 2.
                    var randomActionIndex = Random.Range(0, stateIndexCount);
                    if (animator == null)
                        return;
                    animator.SetInteger("IdleState", ActionStateIndexList[randomActionIndex]);
                });
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (StateIndex != DefaultStateIndex)
            {
                animator.SetInteger("IdleState", DefaultStateIndex);
            }
        }
    }
}
