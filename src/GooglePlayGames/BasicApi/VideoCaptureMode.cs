namespace GooglePlayGames.BasicApi
{
    /** <summary>
     * Mode in which a video is being captured.
     * </summary>
     */
    public enum VideoCaptureMode
    {
        /** The mode is unknown. */
        Unknown = -1,
        /** The video is being recorded to a file; callback to be registered with
         * VideoClient.RegisterCaptureOverlayStateChangedListener.
         */
        File = 0,
        /** The video is being live-streamed; callback to be registered with
         * VideoClient.RegisterCaptureOverlayStateChangedListener.
         */
        Stream = 1,
    }
}
