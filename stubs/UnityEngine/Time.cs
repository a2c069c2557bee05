// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Time
    {
        public static float deltaTime { get; set; }
        public static float fixedDeltaTime { get; set; }
        public static float fixedTime { get; set; }
        public static float realtimeSinceStartup { get; set; }
        public static float time { get; set; }
        public static float timeScale { get; set; }
        public static float timeSinceLevelLoad { get; set; }
        public static float unscaledDeltaTime { get; set; }
        public static float unscaledTime { get; set; }
    }
}

