// Stand-in for UnityEngine.AssetBundle: no bundles are downloaded; a blank placeholder.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
