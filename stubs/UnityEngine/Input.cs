// Stand-in for UnityEngine.Input: no mouse, touch or keys; the terminal's commands are the input.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
