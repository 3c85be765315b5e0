/*
 * Generic keyed pool of Unity components. Subclasses map string keys to prefabs in RegisterTypes.
 * Start then prewarms InitSize instances per key across frames, and Fetch and Return move
 * instances out of and back into per-key lists. Awake must run before Start, because it creates
 * the dictionaries that RegisterTypes fills. Idle instances are parented to the pool and parked at
 * y = -1000.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle.Pools
{
    public abstract class PoolBase<T>: MonoBehaviour
        where T: Component
    {
        public int InitSize = 50;
        public bool Initialized { get; protected set; }

        protected Dictionary<string, List<T>> _pool;
        protected Dictionary<string, GameObject> _registeredPrefabs;
        public static PoolBase<T> Current;

        protected PoolBase()
        {
        }

        protected virtual void Awake()
        {
            _pool = new Dictionary<string, List<T>>();
            _registeredPrefabs = new Dictionary<string, GameObject>();
            Initialized = false;
        }

        protected virtual void Start()
        {
            RegisterTypes();
            StartCoroutine(StartInit());
        }

        protected abstract void RegisterTypes();

        protected virtual IEnumerator StartInit()
        {
            foreach (var pair in _registeredPrefabs)
            {
                var list = new List<T>();

                for (var i = InitSize - 1; i >= 0; i--)
                {
                    var go = Instantiate(pair.Value);
                    _InitObj(go);
                    go.SetActive(false);
                    list.Add(go.GetComponent<T>());
                }

                _pool.Add(pair.Key, list);

                // Yields after each prefab so prewarming is spread over frames. Until a key's list
                // is added, Fetch for that key returns null.
                yield return null;
            }

            Initialized = true;
        }

        public virtual T Fetch(string key)
        {
            // A key that is unregistered or not yet prewarmed returns null instead of throwing.
            if (!_pool.ContainsKey(key))
            {
                return null;
            }

            var list = _pool[key];
            // An empty list grows the pool with a fresh instance. SetActive is not called on it,
            // and it joins the list only when it is returned.
            if (list.Count == 0)
            {
                var go = Instantiate(_registeredPrefabs[key]);
                _InitObj(go);
                return go.GetComponent<T>();
            }

            // Taking from the end of the list keeps RemoveAt cheap.
            var com = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            com.gameObject.SetActive(true);
            return com;
        }

        public virtual void Return(string key, T com)
        {
            com.gameObject.SetActive(false);
            com.transform.position = new Vector3(0, -1000, 0);

            // An object returned under an unknown key is still deactivated and parked, but it is
            // not kept.
            if (!_pool.ContainsKey(key))
            {
                return;
            }

            var list = _pool[key];
            list.Add(com);
        }

        protected void _InitObj(GameObject go)
        {
            // Passing false keeps the prefab's local transform, and the world position is then
            // overwritten by the parking spot.
            go.transform.SetParent(transform, false);
            go.transform.position = new Vector3(0, -1000, 0);
        }
    }
}
