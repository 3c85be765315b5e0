/*
 * A debug panel MonoBehaviour that holds inspector-assigned input fields for a hero, weapon, item
 * and resource id and a count, together with one button. Start connects the button's click to
 * OnGetBtnClick, and BackMsg accepts a byte array response.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.DebugMenu;
using Assets.CustomAssets.Scripts.Model.CsvModels.Warehouse;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Presenter;
using Assets.CustomAssets.Scripts.View.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Debug
{
    /// <summary>
    /// 上帝Debug
    /// </summary>
    public class DebugOfGod : MonoBehaviour
    {
        /// <summary>
        /// 英雄ID
        /// </summary>
        [SerializeField] protected InputField HeroInput;
        /// <summary>
        /// 武器ID
        /// </summary>
        [SerializeField] protected InputField WeaponInput;
        /// <summary>
        /// 道具ID
        /// </summary>
        [SerializeField] protected InputField ItemInput;
        /// <summary>
        /// 资源ID
        /// </summary>
        [SerializeField] protected InputField ResourcesInput;
        /// <summary>
        /// 数量
        /// </summary>
        [SerializeField] protected InputField NumInput;
        /// <summary>
        /// 按钮
        /// </summary>
        [SerializeField] protected Button Btn;

        /// <summary>
        /// 唤醒
        /// </summary>
        void Start()
        {
            //按钮
            Btn.onClick.AddListener(OnGetBtnClick);
        }


        /// <summary>
        /// 获取按钮
        /// </summary>
        private void OnGetBtnClick()
        {
        }

        /// <summary>
        /// The byte array is not read. The method only writes a fixed message to the console.
        /// </summary>
        private void BackMsg(byte[] obj)
        {
            // LogError makes the success message appear at error level in the Unity console.
            UnityEngine.Debug.LogError("Debug获取成功！！！");
        }
    }
}
