using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;
using UnityEngine.UI;
using CustomAssets.Scripts.View.Components;

namespace CustomAssets.Scripts.View.Components
{
    /// <summary>
    /// The numeric values are used directly by the int overload of Jump, so renumbering changes
    /// existing callers.
    /// </summary>
    public enum JumpType
    {
        OpenUi = 1,//打开UI
        EarthScene = 2, // 地球
        HeroScene = 3, // 英雄
        OpenUiWithParam = 4, // 打开 带参UI
    }
    /// <summary>
    /// 跳转
    /// </summary>
    public class JumpRect : MonoBehaviour
    {
        /// <summary>
        /// 按钮
        /// </summary>
        [SerializeField] protected Button Btn;
        /// <summary>
        /// 跳转类型
        /// </summary>
        public JumpType Jumptype;
        /// <summary>
        /// UI窗体名称
        /// </summary>
        public string Param1;

        /// <summary>
        /// Kept as a string for the inspector and parsed on click; an empty or non-numeric value
        /// becomes -1.
        /// </summary>
        public string Param2;
        /// <summary>
        /// 弹窗
        /// </summary>
        public bool Ispopup;

        /// <summary>
        /// 唤醒
        /// </summary>
        void Start()
        {
            //按钮
            Btn.onClick.AddListener(OnBtnClick);
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        private void OnBtnClick()
        {
            int param2;
            // TryParse sets param2 to 0 on failure, so -1 is assigned again to match the marker
            // OpenUiAction rejects.
            if (!System.Int32.TryParse(Param2, out param2))
            {
                param2 = -1;
            }
            JumpManager.Instance.Jump(Jumptype, Param1, param2,Ispopup);
        }
    }
}
