/*
 * Drives loading items and their manager through PlayerLoop frames, then checks the order items
 * run in, how long an item waits, the summed rate and the scene an item loads. Each test gets its
 * own PlayerPrefs folder, and the constructor zeroes the static AllRate and empties the static
 * item list through reflection. Dispose resets the player loop, the scene builder hook and the
 * prefs folder, then deletes the folder. Objects are built inactive so that Set can write their
 * private fields before activation starts them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.LoadingProgress;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class LoadingTests : IDisposable
    {
        /// <summary>
        /// A Guid in the folder name gives every test instance its own prefs folder, so saved
        /// values never carry from one test to the next.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "loading-tests-" + Guid.NewGuid());

        public LoadingTests()
        {
            PlayerPrefs.Folder = _prefs;
            // AllRate is static, so it is zeroed here before each test rather than carried over
            // from the last one.
            LoadingItemsManagerBase.AllRate = 0;
            // The items of earlier tests stay in the shared list that the rates are summed over.
            var items = (List<LoadingItemBase>)typeof(LoadingItemBase).GetField("AllLoadingItemBases", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            items.Clear();
        }

        public void Dispose()
        {
            // Hooks that a test may have set are undone here, so the next test starts without
            // them.
            PlayerLoop.Reset();
            SceneManager.SceneBuilder = null;
            PlayerPrefs.Folder = null;
            // The folder exists only if something wrote prefs, and Directory.Delete throws on a
            // missing directory.
            if (Directory.Exists(_prefs))
            {
                Directory.Delete(_prefs, true);
            }
        }

        [Fact]
        public void ManagerRunsADependentItemAfterItsDependencyAndRaisesTheRateToOne()
        {
            // The rates 1 and 3 are weights; the test only expects their combined progress to end
            // at 1.
            var first = Item<LoadingWaitTimeItem>("First", 1);
            var second = Item<LoadingWaitTimeItem>("Second", 3);
            // Second lists first as its dependency, so it may not begin until first has completed.
            Set(second, "DependLoadingItemList", new List<LoadingItemBase> { first });
            var managerObject = new GameObject("LoadingItems");
            // Inactive, so that LoadingItems is set before the manager's component starts.
            managerObject.SetActive(false);
            var manager = managerObject.AddComponent<LoadingItemsManagerBase>();
            Set(manager, "LoadingItems", new LoadingItemBase[] { first, second });
            var begun = new List<string>();
            var allDone = false;
            // The suffix is added only if first is already Completed when an item begins, so a
            // correct run records "First" followed by "Second after first".
            Action<LoadingItemBase> onBegin = item => begun.Add(item.name + (first.Status == LoadingItemBase.EStatus.Completed ? " after first" : string.Empty));
            Action onAllDone = () => allDone = true;
            LoadingItemBase.LoadingBeginEvent += onBegin;
            LoadingItemBase.AllItemsLoadingCompleteEvent += onAllDone;
            try
            {
                manager.StartProgress();
                managerObject.SetActive(true);

                // The second argument is a limit in seconds, and RunUntil returns false if the
                // condition is still unmet when it runs out.
                Assert.True(PlayerLoop.RunUntil(() => allDone, 10));
                Assert.Equal(new[] { "First", "Second after first" }, begun);
                // With both items done, the rate summed over the weights 1 and 3 comes to exactly
                // 1.
                Assert.Equal(1f, LoadingItemBase.LoadingRate);
            }
            finally
            {
                // The events are static, so the handlers are removed in finally to keep them out
                // of later tests even when an assertion fails.
                LoadingItemBase.LoadingBeginEvent -= onBegin;
                LoadingItemBase.AllItemsLoadingCompleteEvent -= onAllDone;
            }
        }

        [Fact]
        public void WaitTimeItemFinishesOnlyAfterItsTime()
        {
            var item = Item<LoadingWaitTimeItem>("Wait", 1);
            // This replaces the 0.1 that Item sets.
            Set(item, "PretendTimer", 0.3f);
            // The start is read before activation, so the elapsed time covers the item's whole
            // wait.
            var start = Time.realtimeSinceStartup;
            item.gameObject.SetActive(true);

            Assert.True(PlayerLoop.RunUntil(() => item.Status == LoadingItemBase.EStatus.Completed, 10));
            Assert.True(Time.realtimeSinceStartup - start >= 0.3f);
        }

        [Fact]
        public void FirstPlayItemLoadsTheCitySceneBesideTheLoadingScene()
        {
            var built = new List<string>();
            // The hook records the name of each scene built, instead of building it.
            SceneManager.SceneBuilder = name => built.Add(name);
            var sceneLoader = new GameObject("SceneLoadManager");
            sceneLoader.SetActive(false);
            // SceneLoadManager's Mask field is filled before activation, like the items' fields.
            Set(sceneLoader.AddComponent<SceneLoadManager>(), "Mask", new GameObject("Mask"));
            sceneLoader.SetActive(true);
            var item = Item<LoadingSceneFirstPlayItem>("City", 1);
            Set(item, "SceneName", "CityScene");
            item.gameObject.SetActive(true);

            Assert.True(PlayerLoop.RunUntil(() => item.Status == LoadingItemBase.EStatus.Completed, 10));
            Assert.Equal(new[] { "CityScene" }, built);
            // The city scene becomes the active scene while the SceneLoadManager object still
            // exists, which shows it was loaded beside the loading scene.
            Assert.Equal("CityScene", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("SceneLoadManager"));
            // These dictionaries are static, so they are emptied here so that a later test does
            // not find CityScene in them.
            LoadingSceneFirstPlayItem.LoadingSceneFirstPlayItemDic.Clear();
            LoadingSceneFirstPlayItem.LoadingSceneFinishDic.Clear();
        }

        // An item on an inactive object, so that its fields are set before it comes alive.
        private static T Item<T>(string name, int rate) where T : LoadingItemBase
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            var item = gameObject.AddComponent<T>();
            // The relative rate is the item's weight in the manager's combined rate.
            Set(item, "LoadingIntervalRelativeRate", rate);
            // A short default wait keeps the tests quick; tests that measure timing override it.
            Set(item, "PretendTimer", 0.1f);
            return item;
        }

        private static void Set(object target, string field, object value)
        {
            // Private fields declared on a base class are not returned by GetField on a derived
            // type, so each base type is searched in turn.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            // No type in the chain declares the field, so the test fails here with the field's
            // name.
            throw new ArgumentException(field);
        }
    }
}
