// Stand-in for UnityEngine.TrailRenderer: nothing is drawn.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
