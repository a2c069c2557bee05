// Stand-in for UnityEngine.Input (InputLegacyModule): a touch screen whose fingers the Player puts down and lifts (Press/Release); no keyboard, mouse or joystick.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Input
    {
        class Finger { public int id; public Vector2 position; public int downFrame, upFrame = -1; }

        private static readonly List<Finger> s_Fingers = new List<Finger>();

        // A finger touches the screen from the next frame on (phase Began, then Stationary).
        public static void Press(int fingerId, Vector2 position)
        {
            s_Fingers.RemoveAll(f => f.id == fingerId);
            s_Fingers.Add(new Finger { id = fingerId, position = position, downFrame = Time.frameCount + 1 });
        }

        // The finger leaves the screen: one frame with phase Ended, then it is gone.
        public static void Release(int fingerId)
        {
            foreach (Finger f in s_Fingers) if (f.id == fingerId && f.upFrame < 0) f.upFrame = Time.frameCount + 1;
        }

        public static int touchCount { get { return touches.Length; } }

        public static Touch[] touches
        {
            get
            {
                s_Fingers.RemoveAll(f => f.upFrame >= 0 && f.upFrame < Time.frameCount);
                var list = new List<Touch>();
                foreach (Finger f in s_Fingers)
                {
                    if (f.downFrame > Time.frameCount) continue;
                    TouchPhase phase = f.upFrame == Time.frameCount ? TouchPhase.Ended : f.downFrame == Time.frameCount ? TouchPhase.Began : TouchPhase.Stationary;
                    list.Add(new Touch(f.id, f.position, phase));
                }
                return list.ToArray();
            }
        }

        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKey(KeyCode key) { return false; }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }
    }
}
