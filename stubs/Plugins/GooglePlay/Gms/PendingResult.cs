// Stand-in for the Google Play services binding's PendingResult: the type the game's Stats names; no call makes one.
namespace Com.Google.Android.Gms.Common.Api
{
    public abstract class PendingResult<R>
    {
    }
}
