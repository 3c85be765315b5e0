/*
 * Callback type that receives a turn-based match and a bool flag for launching it automatically.
 */
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(GooglePlayGames.BasicApi.Multiplayer.TurnBasedMatch match, bool shouldAutoLaunch);

}
