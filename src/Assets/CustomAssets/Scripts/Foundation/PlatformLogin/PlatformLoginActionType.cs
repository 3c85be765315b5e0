/*
 * Outcomes the sign-in controller hands to its callbacks: success or failure.
 */
namespace Assets.CustomAssets.Scripts.Foundation.PlatformLogin
{
    public enum PlatformLoginActionType
    {
        Success = 0,
        Failed = 1
    }
}
