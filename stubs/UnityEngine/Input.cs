// Stand-in for UnityEngine.Input: no keys or touch; the terminal's drag moves one pointer, the mouse, and presses its first button.
namespace UnityEngine
{
    public static class Input
    {
        private static bool _held;
        private static int _downFrame = -1;
        private static int _upFrame = -1;

        // A screen point; through a camera that is not orthographic it is the world point under the pointer (see Camera).
        // Before the first press it is off the screen.
        public static Vector3 mousePosition { get; private set; } = new Vector3(-1000f, -1000f, 0f);

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _downFrame == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _upFrame == Time.frameCount;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        // The press and the release count in the next frame that runs, as Unity reads them at its start.
        internal static void Press(Vector3 position)
        {
            mousePosition = position;
            _held = true;
            _downFrame = Time.frameCount + 1;
        }

        internal static void Move(Vector3 position)
        {
            mousePosition = position;
        }

        internal static void Release()
        {
            _held = false;
            _upFrame = Time.frameCount + 1;
        }
    }
}
