// Stand-in for the Play Games plug-in's IEvent: the type the game's events client names.
namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}
