/*
 * Writes one animator parameter when a state is entered or exited, and can also count elapsed time
 * into a float parameter while the state runs. Every action is gated on an optional bool
 * parameter. EnterSet picks enter or exit, and ResetValue is parsed according to ValueType.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine {

    public class SetAnimatorParameter : StateMachineBehaviour {

        protected enum Type {
            Int,
            Float,
            Bool,
            Trigger
        }

        /// <summary>
        /// Leave empty to act without a condition.
        /// </summary>
        [SerializeField]
        protected string ConditionParameterName;

        [SerializeField]
        protected bool ConditionParameterValue;

        [SerializeField]
        protected string ParameterName;

        [SerializeField]
        protected Type ValueType;

        /// <summary>
        /// A float is parsed with the invariant culture, other types with the current culture; it
        /// must fit ValueType, for example "true", "1.5" or "3". A Trigger ignores it.
        /// </summary>
        [SerializeField]
        protected string ResetValue;

        /// <summary>
        /// True sets on enter and false sets on exit; the parameter is never set on both.
        /// </summary>
        [SerializeField]
        protected bool EnterSet;

        /// <summary>
        /// Adds Time.deltaTime to float ParameterName each update regardless of ValueType; starting
        /// at 0 at 60 fps it reads about 0.5 after 30 frames.
        /// </summary>
        [SerializeField]
        protected bool Tick;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            if (EnterSet && ConditionIsTrue(animator)) {
                SetParameter(animator);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateExit(animator, stateInfo, layerIndex);
            if (!EnterSet && ConditionIsTrue(animator)) {
                SetParameter(animator);
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            if (!Tick || !ConditionIsTrue(animator)) {
                return;
            }
            float overtime = animator.GetFloat(ParameterName);
            overtime += Time.deltaTime;
            animator.SetFloat(ParameterName, overtime);
        }

        /// <summary>
        /// Parse throws FormatException when the text does not fit the type, for example "yes" for
        /// Bool.
        /// </summary>
        private void SetParameter(Animator animator) {
            switch (ValueType) {
                case Type.Bool:
                    animator.SetBool(ParameterName, bool.Parse(ResetValue));
                    break;
                case Type.Float:
                    animator.SetFloat(ParameterName, float.Parse(ResetValue, CultureInfo.InvariantCulture));
                    break;
                case Type.Int:
                    animator.SetInteger(ParameterName, int.Parse(ResetValue));
                    break;
                case Type.Trigger:
                    animator.SetTrigger(ParameterName);
                    break;
                default:
                    // Reached only if the serialized value lies outside the four declared members.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool ConditionIsTrue(Animator animator) {
            // Example: name "Armed" with value false passes only while Armed is false.
            return string.IsNullOrEmpty(ConditionParameterName) || animator.GetBool(ConditionParameterName) == ConditionParameterValue;
        }
    }
}
