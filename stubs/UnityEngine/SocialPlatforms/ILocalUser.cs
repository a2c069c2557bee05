// GENERATED SKELETON (UnityEngine.GameCenterModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.SocialPlatforms
{
    public partial interface ILocalUser : UnityEngine.SocialPlatforms.IUserProfile
    {
        void Authenticate(Action<bool, string> a0);
        bool authenticated { get; set; }
        dynamic friends { get; set; }
        void LoadFriends(Action<dynamic> a0);
    }
}

