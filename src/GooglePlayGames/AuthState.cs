/*
 * Three authentication outcomes numbered 0 to 2. The default value reads as Authenticated.
 */
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public enum AuthState
    {
        Authenticated,
        Unauthenticated,
        SilentFailure
    }

}
