/*
 * Shows one resource requirement of an upgrade: an icon, the required amount, a check mark when
 * the player has enough, and a jump button to the resource view when not. Calls must come in the
 * order SetResourceType, SetResourceValue, then SetResourceCurrent. The last one compares the
 * owned amount with the stored requirement and sets the colours, the mark and the button from that
 * comparison.
 */
using CustomAssets.Scripts.Foundation.VersionBranch;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.View.UiManager;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    using Assets.CustomAssets.Scripts.Foundation.UI;
    using Com.Albetro.Cod.Protocol;
    using UnityEngine;
    using UnityEngine.UI;

    public class UpgradeBoxResourceRect: MonoBehaviour
    {
        [SerializeField] protected Image Icon;
        [SerializeField] protected Text NumTitleTxt;
        [SerializeField] protected Button Btn; //跳转页面的按钮
        [SerializeField] protected GameObject Mark; //对号/x
        [SerializeField] protected Image CutLineImage; //资源状态色线
       
        private int _value;
        private ResourceType _currenttype;

        public void SetResourceType(ResourceType rt)
        {
            _currenttype = rt;
            Icon.gameObject.SetActive(true);
            Mark.SetActive(true);
            Icon.sprite = CODUtil.GetResIconSpriteByType(rt);
            Icon.SetNativeSize();
        }

        public void SetResourceValue(int value)
        {
            _value = value;
            // Format "n0" adds group separators and no decimals; for example, 12500 becomes
            // "12,500" under an English culture.
            NumTitleTxt.text = _value.ToString("n0");
        }

        public void SetResourceCurrent(int value)
        {
            // Example: a requirement of 1000 with 800 owned shows the amount in red, hides the
            // mark and shows the button's parent. Owning 1000 or more does the opposite. The
            // status line is recoloured only when VersionBranch.IsFuture is false.
            if (value < _value)
            {
                NumTitleTxt.text = "<color=#ff0000>"+_value.ToString("n0") + "</color>";
                if (!VersionBranch.IsFuture)
                {
                    CutLineImage.color = Color.red;
                }
            }
            else
            {
                NumTitleTxt.text = _value.ToString("n0");
                if (!VersionBranch.IsFuture)
                {
                    CutLineImage.color = new Color(0.5294118f, 0.8235294f, 0.3529412f); // 87d25a
                }
            }
            Mark.SetActive(value >= _value);
            // The button's parent is toggled, so the whole holder appears only while the mark is
            // hidden.
            Btn.transform.parent.gameObject.SetActive(!Mark.activeSelf);

        }

        protected void OnEnable()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        protected void OnDisable()
        {
            Btn.onClick.RemoveListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            // Opens the resource view for the type stored by SetResourceType.
            CODWindowManager.Instance.Open(UiViewEnum.ResourceView,_currenttype);
        }

    }
}
