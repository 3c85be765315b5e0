/*
 * Connection states: connected, disconnected, timed out, or failed with an error.
 */
namespace Assets.CustomAssets.Scripts.Foundation.Network.Socket
{
    public enum NetWorkState
    {
        Connected,
        Disconnected,
        Timeout,
        Error
    }
}
