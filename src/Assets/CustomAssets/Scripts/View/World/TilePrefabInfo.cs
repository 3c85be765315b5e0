/*
 * Pairs a name string with a prefab Transform in a serializable record.
 */
using System;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    [Serializable]
    public class TilePrefabInfo
    {
        public string Name;
        public Transform Prefab;
    }
}
