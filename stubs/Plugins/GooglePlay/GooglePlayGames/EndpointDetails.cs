// Stand-in for the Play Games plug-in's EndpointDetails: the type the game's discovery listener names.
namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails
    {
    }
}
