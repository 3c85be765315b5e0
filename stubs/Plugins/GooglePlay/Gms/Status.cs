// Stand-in for the Google Play services binding's Status: the type the game's Result names; nothing reads it.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
