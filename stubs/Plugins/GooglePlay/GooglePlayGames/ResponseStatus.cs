// Stand-in for the Play Games plug-in's ResponseStatus: the type the game's events client names.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
    }
}
