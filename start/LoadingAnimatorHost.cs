using Assets.CustomAssets.Scripts.View.Loading;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The loading screen's animator controller, which has no asset here: entering the screen enters
    /// its BeginLoad state, and LoadingState 1 moves on to the state that shows the start button.
    /// </summary>
    public class LoadingAnimatorHost : MonoBehaviour
    {
        protected void OnEnable()
        {
            new BeginLoad().OnStateEnter(GetComponent<Animator>(), new AnimatorStateInfo("BeginLoad"), 0);
        }

        protected void Update()
        {
            if (GetComponent<Animator>().GetInteger("LoadingState") == 1)
            {
                transform.Find("StartBtn").gameObject.SetActive(true);
            }
        }
    }
}
