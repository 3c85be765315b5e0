namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// <para>The Stats API is used to retrieve stats about a developer's game. <br></br> Stats are
	/// intended to provide insight into the gameplay trends a developer has access to to improve
	/// their game over time as well as obtain anonymous samples of overall users' gameplay trends in
	/// the aggregate. <br></br> There are two types of game stats which a developer can access:
	/// user and game. <blockquote> <b>User stats</b> are intended to represent various statistical
	/// observations for the currently authenticated player, such as their rank in something,
	/// what percentage of players were defeated in a certain situation, how long they
	/// played for, etc. <br></br>NOTE: Not available if the player has failed the age gating
	/// screen. </blockquote> <blockquote> <b>Game stats</b> are aggregated per game and are
	/// intended to represent aggregates of user stats - basically to have a good sense for
	/// the overall player population so as to gauge difficulty and other dimensions of a
	/// game. </blockquote> </para>
	/// </summary>
	/// <javadoc>
	/// &lt;p&gt;The Stats API is used to retrieve stats about a developer&apos;s game. &lt;br&gt; Stats are
	/// intended to provide insight into the gameplay trends a developer has access to to improve
	/// their game over time as well as obtain anonymous samples of overall users&apos; gameplay trends in
	/// the aggregate. &lt;br&gt; There are two types of game stats which a developer can access:
	/// user and game. &lt;blockquote&gt; &lt;b&gt;User stats&lt;/b&gt; are intended to represent various statistical
	/// observations for the currently authenticated player, such as their rank in something,
	/// what percentage of players were defeated in a certain situation, how long they
	/// played for, etc. &lt;br&gt;NOTE: Not available if the player has failed the age gating
	/// screen.&lt;/blockquote&gt; &lt;blockquote&gt; &lt;b&gt;Game stats&lt;/b&gt; are aggregated per game and are
	/// intended to represent aggregates of user stats - basically to have a good sense for
	/// the overall player population so as to gauge difficulty and other dimensions of a
	/// game.&lt;/blockquote&gt;
	/// &lt;/p&gt;
	/// </javadoc>
	public interface Stats
	{
		/// <summary>
		/// The stats arrive through the returned PendingResult, not as a direct value. Check
		/// getStatus() on the result before reading getPlayerStats(), since the call can finish
		/// without success. A ResultCallback is only notified once the result is ready.
		/// </summary>
		global::Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
