// Stand-in for UnityEngine.Renderer: nothing is drawn; keeps its material and values.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        // As in Unity, reading the material gives this renderer its own instance.
        public Material material
        {
            get { return _material ?? (_material = new Material()); }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }
    }
}
