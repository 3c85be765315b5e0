using Assets.CustomAssets.Scripts.Foundation.ModelView;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.ItemShop
{
    /// <summary>
    /// 商店页面数据结构
    /// </summary>
    public class ItemShopModelView : WindowModelViewBase
    {
    }
}
