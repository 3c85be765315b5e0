// Stand-in for UnityEngine.LayerMask: a bit mask of layers; layers have no names here.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            return 0;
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
