using System;
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Res
{
    /// <summary>
    /// Loads the game's assets from Resources by path.
    /// </summary>
    public static class Assets
    {
        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Hands the asset over on a later frame, as an asynchronous load does.
        /// </summary>
        public static Coroutine LoadAsync<T>(string path, Action<T> onLoaded) where T : UnityEngine.Object
        {
            return Utility.UtilityStartCoroutine(LoadLater(path, onLoaded));
        }

        private static IEnumerator LoadLater<T>(string path, Action<T> onLoaded) where T : UnityEngine.Object
        {
            yield return null;
            onLoaded(Load<T>(path));
        }

        /// <summary>
        /// The loaders that ask for the asset to be kept for later loads; Resources keeps every
        /// loaded asset here, so this is the same load.
        /// </summary>
        public static Coroutine LoadAsync<T>(string path, Action<T> onLoaded, bool cache) where T : UnityEngine.Object
        {
            return LoadAsync(path, onLoaded);
        }
    }
}
