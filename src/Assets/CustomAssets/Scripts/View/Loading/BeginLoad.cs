/*
 * Animator state behaviour that starts loading: entering the attached state calls StartLoading on
 * the Loading component found on the parent of the nearest RectTransform.
 */
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Loading
{
    public class BeginLoad : StateMachineBehaviour
    {
        /// <summary>
        /// 进入动画　开始加载
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="stateInfo"></param>
        /// <param name="layerIndex"></param>
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // GetComponentInParent checks the animator's own object first, so this is usually its
            // direct parent, which must carry Loading.
            var parent = animator.GetComponentInParent<RectTransform>().parent;
            parent.GetComponent<Loading>().StartLoading();
        }
    }
}
