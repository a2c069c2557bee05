// GENERATED SKELETON (UnityEngine.GameCenterModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public static partial class Social
    {
        public static void LoadUsers(string[] userIDs, Action<UnityEngine.SocialPlatforms.IUserProfile[]> callback) { }
        public static UnityEngine.SocialPlatforms.ILocalUser localUser { get; set; }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { }
    }
}

