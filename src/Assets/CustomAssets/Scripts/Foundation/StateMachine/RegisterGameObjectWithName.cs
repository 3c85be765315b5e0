/*
 * Static map from name to object: Awake registers its object, replacing any earlier one of that
 * name, and OnDestroy removes the entry only while it still holds this object, so destroying a
 * replaced object keeps the newer entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.StateMachine
{
    /// <summary>
    /// Makes its object findable by name while it lives, for the state machine's messages.
    /// </summary>
    public class RegisterGameObjectWithName : MonoBehaviour
    {
        private static readonly Dictionary<string, GameObject> GameObjects = new Dictionary<string, GameObject>();

        public static GameObject Get(string gameObjectName)
        {
            GameObject found;
            // Unknown names give null.
            GameObjects.TryGetValue(gameObjectName, out found);
            return found;
        }

        protected void Awake()
        {
            GameObjects[gameObject.name] = gameObject;
        }

        protected void OnDestroy()
        {
            if (Get(gameObject.name) == gameObject)
            {
                GameObjects.Remove(gameObject.name);
            }
        }
    }
}
