/*
 * Lets a UI button take part in the forced guide by registering its rect with ForceGuideManager
 * under BtnName and reporting that name when clicked.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    public class GuideSetBtn : MonoBehaviour
    {
        [SerializeField]
        protected Button Btn;
        [SerializeField]
        protected RectTransform Rec;
        [SerializeField]
        protected string BtnName;
	
        void OnEnable()
        {
            // Registers again on every enable, so the manager holds this Rec under the current
            // name.
            Singleton<ForceGuideManager>.Instance.SetBtnRect(BtnName,Rec);
        }

        private void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            // Tells the manager which named button was clicked.
            Singleton<ForceGuideManager>.Instance.SetClick(BtnName);
        }

        public void SetName(string btnname)
        {
            BtnName = btnname;
            // Registers the rect under the new name straight away instead of waiting for the next
            // enable.
            Singleton<ForceGuideManager>.Instance.SetBtnRect(BtnName, Rec);
        }
    }
}
