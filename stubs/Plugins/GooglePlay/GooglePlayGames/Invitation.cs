// Stand-in for the Play Games plug-in's Invitation: the type the game's InvitationReceivedDelegate names.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}
