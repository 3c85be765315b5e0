// Stand-in for PoolManager's PathologicalGames.SpawnPool: instances of prefabs that are kept under the pool and reused.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        private readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();
        private readonly HashSet<Transform> _spawned = new HashSet<Transform>();

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, prefab.position, prefab.rotation, transform);
        }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            return Spawn(prefab, prefab.position, prefab.rotation, parent);
        }

        public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            return Spawn(prefab, position, rotation, transform);
        }

        public void Despawn(Transform instance)
        {
            if (!_spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + name + ": " + instance.name + " was not spawned by this pool");
                return;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }

        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnLater(instance, seconds));
        }

        public bool IsSpawned(Transform instance)
        {
            return _spawned.Contains(instance);
        }

        private Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            Transform instance = null;
            foreach (var kept in _prefabOf)
            {
                if (kept.Value == prefab && kept.Key != null && !_spawned.Contains(kept.Key))
                {
                    instance = kept.Key;
                    break;
                }
            }
            if (instance == null)
            {
                instance = Instantiate(prefab, position, rotation, parent);
                _prefabOf[instance] = prefab;
            }
            else
            {
                instance.SetParent(parent, false);
                instance.position = position;
                instance.rotation = rotation;
            }
            _spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        private IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (_spawned.Contains(instance))
            {
                Despawn(instance);
            }
        }
    }
}
