// Stand-in for the Google Play services binding's GoogleApiClient: the type the game's Stats names; there is no client here.
namespace Com.Google.Android.Gms.Common.Api
{
    public abstract class GoogleApiClient
    {
    }
}
