/*
 * Callback signature taking one byte array; it has the same shape as DownloadBytesOk but is a
 * separate type, so one does not convert to the other.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public delegate void OkHandler(byte[] data);
}
