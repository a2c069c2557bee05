// Stand-in for UnityEngine.Time: game time advancing a fixed 1/30 s per frame (realtimeSinceStartup is the unscaled game time).
namespace UnityEngine
{
    public class Time
    {
        const float Step = 1f / 30f;
        static float s_Delta, s_LevelLoad;
        internal static bool inFixed;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, time does not switch to fixedTime inside FixedUpdate; only deltaTime
        /// follows inFixed.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoad; } }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            s_Delta = Step * timeScale;
            time += s_Delta;
            unscaledTime += Step;
        }
        internal static void AdvanceFixed() { fixedTime += fixedDeltaTime; }
        internal static void LevelLoaded() { s_LevelLoad = time; }
        internal static void Reset()
        {
            s_Delta = s_LevelLoad = 0f;
            unscaledDeltaTime = time = unscaledTime = fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
            inFixed = false;
        }
    }
}
