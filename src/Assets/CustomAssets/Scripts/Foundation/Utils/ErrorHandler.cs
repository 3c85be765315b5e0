/*
 * Callback signature taking two strings, an error and its type, in that order.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public delegate void ErrorHandler(string error, string errorType);
}
