// Stand-in for UnityEngine.Camera: nothing is rendered; every camera looks straight down, and a screen point is the
// world point under it; an orthographic camera's screen shows the ground around the camera, orthographicSize world units
// from its centre to its top edge.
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

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            if (orthographic)
            {
                var scale = UnitsPerPixel();
                var centre = transform.position;
                pos = new Vector3(centre.x + (pos.x - Screen.width * 0.5f) * scale, centre.y, centre.z + (pos.y - Screen.height * 0.5f) * scale);
            }
            return new Ray(pos + Vector3.up * 1000f, Vector3.down);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            if (orthographic)
            {
                var scale = UnitsPerPixel();
                var centre = transform.position;
                return new Vector3((position.x - centre.x) / scale + Screen.width * 0.5f, (position.z - centre.z) / scale + Screen.height * 0.5f, 0f);
            }
            return position;
        }

        private float UnitsPerPixel()
        {
            return 2f * orthographicSize / Screen.height;
        }
    }
}
