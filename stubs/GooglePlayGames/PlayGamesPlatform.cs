// Stand-in for the Google Play Games plugin: PlayGamesPlatform; the service is there but signs nobody in.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// The configuration is ignored, and unlike the plugin's, Activate never sets Social.Active.
    /// </summary>
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform _instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null) _instance = new PlayGamesPlatform();
                return _instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Debug.Log("[PlayGames] Activate");
            return Instance;
        }

        public void SignOut()
        {
            UnityEngine.Debug.Log("[PlayGames] SignOut");
        }
    }
}
