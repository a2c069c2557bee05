// GENERATED SKELETON (UnityEngine.GameCenterModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.SocialPlatforms
{
    public partial interface IUserProfile
    {
        string id { get; set; }
        UnityEngine.Texture2D image { get; set; }
        string userName { get; set; }
    }
}

