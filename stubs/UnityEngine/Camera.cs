// Stand-in for UnityEngine.Camera: nothing is rendered; points map straight between screen and world.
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
            return new Ray(new Vector3(pos.x, pos.y, transform.position.z), transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
