// Stand-in for UnityEngine.AssetBundleCreateRequest: asset bundles are not used here.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
    }
}
