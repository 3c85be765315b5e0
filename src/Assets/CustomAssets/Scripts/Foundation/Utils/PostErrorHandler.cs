/*
 * Callback signature taking one string; a method that fits it also fits PostOkHandler, yet the two
 * delegate types do not convert.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public delegate void PostErrorHandler(string error);
}
