// Stand-in for the Play Games plug-in's CommonStatusCodes: the type the game's IClientImpl names.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }
}
