// Stand-in for UnityEngine.WWW: asset bundles are not downloaded; a download is done at once with a blank bundle.
using System;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private WWW()
        {
        }

        public string error
        {
            get { return null; }
        }

        public AssetBundle assetBundle { get; } = new AssetBundle();

        public override bool keepWaiting
        {
            get { return false; }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW();
        }

        public void Dispose()
        {
        }
    }
}
