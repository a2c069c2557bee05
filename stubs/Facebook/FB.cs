// Stand-in for the Facebook SDK: FB; the service initializes but never logs anyone in, and Graph calls fail.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public sealed class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// onHideUnity never fires, while the SDK calls it when its dialogs hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            UnityEngine.Debug.Log("[Facebook] Init");
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// Only logs, while the SDK sends an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
            UnityEngine.Debug.Log("[Facebook] ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            UnityEngine.Debug.Log("[Facebook] LogInWithReadPermissions: no login available");
            if (callback != null) callback(new FBResult("Facebook login is not available", true));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            UnityEngine.Debug.Log("[Facebook] API " + method + " " + query + ": not logged in");
            if (callback != null) callback(new FBResult("Not logged in", false));
        }
    }
}
