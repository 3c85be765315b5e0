namespace Assets.CustomAssets.Scripts.Foundation.PlatformLogin
{
    /// <summary>
    /// The account that a platform sign-in gave, or the error that it failed with.
    /// </summary>
    public class PlatformLoginInfo
    {
        public string ID;
        public string Name;
        public string Error;
    }
}
