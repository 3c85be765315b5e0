// Stand-in for the Play Games plug-in's TurnBasedMatch: the type the game's MatchDelegate names.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch
    {
    }
}
