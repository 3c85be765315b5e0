/*
 * Plain data carriers for the payment flow: the item being bought, the result handed to a purchase
 * or init callback, the price list parsed from init data, and a server check result. Only
 * PaymentInitInfo has logic, and it treats a non-empty currency code as proof that initialization
 * succeeded.
 */
using System;
using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.Payment
{
    public class PaymentItemInfo
    {
        public string UserId;
        public string ServerId;
        public string ItemId;
        public string Amount;
        public string Sku;
        public string SignData;
        public string Sign;
    }

    public class PaymentCallbackInfo
    {
        public PaymentResult Result;
        public PaymentItemInfo Item;
        public string Info = string.Empty;
    }

    public class PaymentPriceInfo
    {
        public string Sku;
        public string Price;
    }

    public class PaymentInitInfo
    {
        public string MoneyCode;
        public List<PaymentPriceInfo> ItemList;

        public bool IsInit()
        {
            return !String.IsNullOrEmpty(MoneyCode);
        }
    }

    public class PaymentServerCheckInfo
    {
        public PaymentCheckResult Result;
        public string SKU;
    }
}
