/*
 * Callback signature taking one string; it matches DownloadTxtOk in shape but is a separate
 * delegate type.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public delegate void PostOkHandler(string text);
}
