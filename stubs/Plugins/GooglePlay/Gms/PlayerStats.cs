// Stand-in for the Google Play services binding's PlayerStats: the type the game's Stats_LoadPlayerStatsResult names.
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }
}
