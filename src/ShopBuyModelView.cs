/*
 * Stores the shop item passed as window data. No change event is posted afterwards.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

public class ShopBuyModelView : WindowModelViewBase
{
    public ProtoShopItem BuyShopItem;

    public override void SetData(object param)
    {
        base.SetData(param);

        BuyShopItem = (ProtoShopItem) param;
    }
}
