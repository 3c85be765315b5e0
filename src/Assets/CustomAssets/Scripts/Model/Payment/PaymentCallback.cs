/*
 * Handler signature for a finished payment action's result info.
 */
namespace Assets.CustomAssets.Scripts.Model.Payment
{
    public delegate void PaymentCallback(PaymentCallbackInfo info);
}
