/*
 * Callback signature taking one byte array and returning nothing.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public delegate void DownloadBytesOk(byte[] data);
}
