/*
 * Asks SceneLoadManager to load the city entry scene and waits until its callback marks this
 * item's SceneName as finished. Static dictionaries keyed by SceneName hold the registered item
 * and its finish flag, and OnEnable resets that flag to false. The first-play flag lives in
 * PlayerPrefs, where a missing key counts as first play.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
	public class LoadingSceneFirstPlayItem : LoadingSceneAsyncItem
	{
		public static Dictionary<string, LoadingSceneFirstPlayItem> LoadingSceneFirstPlayItemDic = new Dictionary<string, LoadingSceneFirstPlayItem>();
		public static Dictionary<string, bool> LoadingSceneFinishDic = new Dictionary<string, bool>();

		private static string IsFirstPlayGameKey = "IsFirstPlayGame";
		[SerializeField]
		protected bool IsFirstPlayLoading;
		public bool IsLoadFinish;

		public static bool IsFirstPlayGame()
		{
			return PlayerPrefs.GetInt(IsFirstPlayGameKey) != 1;
		}

		public static void SetFirstPlay(bool firstPlay)
		{
			PlayerPrefs.SetInt(IsFirstPlayGameKey, firstPlay ? 0 : 1);
		}

		protected override IEnumerator ActualLoadingCoroutine()
		{
			yield return null;
			// The callback ignores the scene name it receives and flags this item's own SceneName.
			Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.CitySceneEnter, delegate (string sceneName)
			{
				LoadingSceneFinishDic[SceneName] = true;
			}, string.Empty);
			// OnEnable has already created this key, so the lookup finds false until the callback
			// sets it to true.
			while (!LoadingSceneFinishDic[SceneName])
			{
				yield return null;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Registers this item and resets its finish flag; an existing entry for the same
			// SceneName is replaced.
			LoadingSceneFirstPlayItemDic[SceneName] = this;
			LoadingSceneFinishDic[SceneName] = false;

		}
	}
}
