// Stand-in for the Play Games plug-in's PlayerStats: the type the game's IClientImpl names; no one is signed in, so none is loaded.
namespace GooglePlayGames.BasicApi
{
    public class PlayerStats
    {
    }
}
