namespace GooglePlayGames.BasicApi
{
    /** <summary>
     * State of display of Games' Video Capture Overlay.
     * </summary>
     *
     * <remarks>
     * Note that not all apps will support video capture, in which case the player will never
     * see a broadcast button. In this case, there is no need to implement use of the
     * video capture overlay in your app.
     * </remarks>
    */
    public enum VideoCaptureOverlayState
    {
        /** The state is currently unknown and/or video capture is not supported by this app. */
        Unknown = -1,
        /** The overlay button (or an associated menu) is being shown. */
        Shown = 1,
        /** Broadcasting has started. */
        Started = 2,
        /** Broadcasting has stopped. */
        Stopped = 3,
        /** The overlay button (or an associated menu) has been dismissed. */
        Dismissed = 4
    }
}
