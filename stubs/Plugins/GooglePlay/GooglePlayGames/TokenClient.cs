// Stand-in for the Play Games plug-in's TokenClient: the type the game's IClientImpl names.
namespace GooglePlayGames
{
    public interface TokenClient
    {
    }
}
