/*
 * A marker on the 3D weapon model with a star level and an index; SetPartsAble shows or hides its
 * optional part object and does nothing when none is set.
 */
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    /// <summary>
    /// 武器展示3d模型上的标记点
    /// </summary>
    public class WeaponModelMark : MonoBehaviour
    {
        /// <summary>
        /// 几星标记点
        /// </summary>
        public int Star;

        public int Index;

        public GameObject PartsObj;

        public void SetPartsAble(bool able)
        {
            if (PartsObj != null)
            {
                PartsObj.SetActive(able);
            }
        }
    }
}
