/*
 * Outcome codes that payment actions report; PaymentGoogle answers every action with
 * WrongPlatform.
 */
namespace Assets.CustomAssets.Scripts.Model.Payment
{
    public enum PaymentResult
    {
        Success = 0,
        Unknown = 1,
        NotInit = 2,
        AlreadyInit = 3,
        InitDataCorruption = 4,
        NoPaymentType = 5,
        AsyncInProgress = 6,
        InPayment = 7,
        WrongPlatform = 8
    }
}
