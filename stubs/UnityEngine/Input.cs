// Stand-in for UnityEngine.Input (InputLegacyModule): no keyboard, mouse, joystick or touch screen is present.
namespace UnityEngine
{
    public class Input
    {
        private static readonly Touch[] s_NoTouches = new Touch[0];

        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return s_NoTouches; } }

        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKey(KeyCode key) { return false; }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }
    }
}
