namespace Assets.CustomAssets.Scripts.Foundation.Res.LoadingAssetBundle
{
    /// <summary>
    /// An asset bundle that is being loaded.
    /// </summary>
    public class AssetBundleItem
    {
        public bool IsLoaded { get; set; }
    }
}
