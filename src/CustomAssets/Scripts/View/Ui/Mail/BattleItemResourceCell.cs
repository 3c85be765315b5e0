using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.Mail
{
    /// <summary>
    /// One resource of a battle report's loot.
    /// </summary>
    public class BattleItemResourceCell : MonoBehaviour
    {
        [SerializeField]
        protected Text NumText;

        public void SetNum(int num)
        {
            NumText.text = CommonUtils.Num_CMD(num);
        }
    }
}
