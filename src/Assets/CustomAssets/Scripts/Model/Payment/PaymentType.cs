/*
 * Which store a payment uses; Unknown is zero, the enum's default.
 */
namespace Assets.CustomAssets.Scripts.Model.Payment
{
    public enum PaymentType
    {
        Unknown = 0,
        Google = 1
    }
}
