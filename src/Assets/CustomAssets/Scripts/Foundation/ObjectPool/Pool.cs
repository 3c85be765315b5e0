/*
 * Reuses copies of prefabs: Spawn pops a hidden copy made earlier from that prefab or instantiates
 * a new one, and Despawn hides a copy, parents it under the pool and pushes it on its prefab's
 * stack. _prefabOf links each copy back to its prefab, so Despawn needs only the copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.ObjectPool
{
    /// <summary>
    /// Keeps the copies of prefabs that are out of use, hidden under itself, and hands them out again
    /// before it makes new ones.
    /// </summary>
    public class Pool : MonoBehaviour
    {
        private readonly Dictionary<Transform, Stack<Transform>> _free = new Dictionary<Transform, Stack<Transform>>();
        private readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();

        public Transform Spawn(Transform prefab)
        {
            Stack<Transform> free;
            Transform instance;
            if (_free.TryGetValue(prefab, out free) && free.Count > 0)
            {
                instance = free.Pop();
            }
            else
            {
                instance = Instantiate(prefab);
                // Recorded only at creation; a popped copy keeps its entry, so each copy stays
                // mapped to its prefab for life.
                _prefabOf[instance] = prefab;
            }
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            Stack<Transform> free;
            // Throws for a Transform that Spawn did not make here, since the indexer finds no
            // prefab for it.
            var prefab = _prefabOf[instance];
            if (!_free.TryGetValue(prefab, out free))
            {
                free = new Stack<Transform>();
                _free[prefab] = free;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            free.Push(instance);
        }
    }
}
