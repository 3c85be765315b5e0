using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.ItemShop
{
    /// <summary>
    /// One shop item: how many, and what it costs.
    /// </summary>
    public class ShopCell : MonoBehaviour
    {
        [SerializeField] protected Text NumText;
        [SerializeField] protected Text CostText;

        public void SetData(ProtoShopItem item)
        {
            NumText.text = item.Num.ToString();
            CostText.text = item.CostCount.ToString();
        }
    }
}
