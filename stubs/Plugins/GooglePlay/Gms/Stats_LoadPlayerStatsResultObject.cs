// Stand-in for the Google Play services binding's Stats_LoadPlayerStatsResultObject: the type the game's Stats names.
namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
