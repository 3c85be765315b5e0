using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
	/**
	 * <summary>
	 * This is a <see cref="Com.Google.Android.Gms.Common.Api.Releasable"/> that contains the user&apos;s requested player stats.
	 * </summary>
	 */
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {

		/**
		 * <summary>
		 * Returns a <see cref="Com.Google.Android.Gms.Games.Stats.PlayerStats"/> which can be used to access the fetched stats.
		 * </summary>
		 */
		global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
	}
}
