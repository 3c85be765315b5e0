/*
 * Callback signature taking one string and returning nothing.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public delegate void DownloadTxtOk(string text);
}
