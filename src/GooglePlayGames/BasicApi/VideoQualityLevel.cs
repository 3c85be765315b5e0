namespace GooglePlayGames.BasicApi
{
    /** <summary>
     * Possible quality levels for a video.
     * </summary>
     */
    public enum VideoQualityLevel
    {
        /** The quality level is not yet known */
        Unknown = -1,
        /** Standard definition video */
        SD = 0,
        /** High definition video (720p) */
        HD = 1,
        /** Extra-high definition video (1080p) */
        XHD = 2,
        /** Full HD video (1080p @ 60fps), this is not supported in all devices */
        FullHD = 3
    }
}
