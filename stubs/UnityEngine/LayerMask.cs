// Stand-in for UnityEngine.LayerMask: a bit mask of layers. Unity's own layers keep their numbers; each other name
// asked for gets the next free user layer, as if the project's settings listed it.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            if (!_names.Contains(layerName))
            {
                _names.Add(layerName);
            }
            return _names.IndexOf(layerName);
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }
    }
}
