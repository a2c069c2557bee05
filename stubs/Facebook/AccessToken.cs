// GENERATED SKELETON (Facebook SDK for Unity (Facebook.Unity)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace Facebook.Unity
{
    public partial class AccessToken
    {
        public static Facebook.Unity.AccessToken CurrentAccessToken { get; set; }
        public string UserId { get; set; }
    }
}

