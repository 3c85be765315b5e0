// Stand-in for UnityEngine.SpriteRenderer: nothing is drawn; keeps its values.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;

        public Vector2 size { get; set; } = Vector2.one;
    }
}
