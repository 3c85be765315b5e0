/*
 * A loading step that passes a path-file name to FileUtil.LoadPathFile, picking the name by
 * version branch.
 */
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using CustomAssets.Scripts.Foundation.VersionBranch;

namespace Assets.CustomAssets.Scripts.Model.LoadingProgress {
    public class LocalFileLoadingItem : LoadingItemBase {
        public const string LocalFilePath = "LocalFilePath";

        public LocalFileLoadingItem() {
        }

        protected override IEnumerator ActualLoadingCoroutine() {
            // The future branch loads the name under the FuturePrefab folder; other branches pass
            // the bare LocalFilePath constant.
            FileUtil.LoadPathFile(VersionBranch.IsFuture ? "FuturePrefab/LocalFilePath":LocalFilePath);
            // The load runs before the only yield.
            yield return null;
        }

    }
}
