namespace Assets.CustomAssets.Scripts.Foundation.NativeCaller
{
    /// <summary>
    /// Settings of the build that the game runs in.
    /// </summary>
    public static class SystemGlobalSettings
    {
        /// <summary>
        /// Whether this is a release build; unset until the host says.
        /// </summary>
        public static bool? IsRelease;
    }
}
