// Stand-in for UnityEngine.Application: app identity, paths and platform; settable by the Player, no device behind it.
using System;
using System.IO;
namespace UnityEngine
{
    public class Application
    {
        static string s_PersistentDataPath;
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData"); }
            set { s_PersistentDataPath = value; }
        }
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version { get; set; } = "1.0.0";
        public static string bundleIdentifier { get; set; } = "com.example.racing";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static event Action quitting;
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// Only logs and raises quitting, and the process keeps running, unlike Unity, where Quit
        /// closes the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            if (quitting != null) quitting();
        }
    }
}
