/*
 * Where data is read from. The default value 0 is ReadCacheOrNetwork.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

}
