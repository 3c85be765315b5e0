// Stand-in for the Play Games plug-in's PlayGamesClientConfiguration: the type the game's IClientImpl names.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
    }
}
