namespace GooglePlayGames.BasicApi
{
    /**
     * <summary>Leaderboard time spans</summary>
     */
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// All three leaderboard enums start at 1, so a zero or default value names none of their
        /// members.
        /// </summary>
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    /**
     * <summary>Leaderboard start options</summary>
     */
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }

    /**
     * <summary>Leaderboard rows to fetch</summary>
     */
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
