// Stand-in for UnityEngine.Social (GameCenterModule): a social platform that is there but signs no one in.
using System;
using UnityEngine.SocialPlatforms;
namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            if (callback != null) callback(new IUserProfile[0]);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
