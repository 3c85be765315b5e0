// Stand-in for UnityEngine.LineRenderer: nothing is drawn.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public void SetPositions(Vector3[] positions)
        {
        }
    }
}
