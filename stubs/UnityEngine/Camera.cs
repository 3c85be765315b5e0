// Stand-in for UnityEngine.Camera: nothing is rendered; every camera looks straight down, and a screen point is the
// world point under it.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public RenderTexture targetTexture { get; set; }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(pos + Vector3.up * 1000f, Vector3.down);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
