// Stand-in for UnityEngine.SocialPlatforms (GameCenterModule): the local user of a platform with no sign-in.
using System;
namespace UnityEngine.SocialPlatforms
{
    internal sealed class LocalUser : ILocalUser
    {
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public Texture2D image { get { return null; } }
        public IUserProfile[] friends { get; } = new IUserProfile[0];
        public bool authenticated { get { return false; } }

        /// <summary>
        /// Fails at once; Unity passes sign-in to the active social platform.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            Debug.Log("Social: sign-in is not available");
            if (callback != null) callback(false, "Social platform not available");
        }

        public void LoadFriends(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
