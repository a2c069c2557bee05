// GENERATED SKELETON (Facebook SDK for Unity (Facebook.Unity)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace Facebook.Unity
{
    public sealed partial class FB
    {
        public static void ActivateApp() { }
        public static void API(string query, Facebook.Unity.HttpMethod method, Facebook.Unity.FacebookDelegate<Facebook.Unity.IGraphResult> callback = null, IDictionary<string, string> formData = null) { }
        public static void Init(Facebook.Unity.InitDelegate onInitComplete = null, Facebook.Unity.HideUnityDelegate onHideUnity = null, string authResponse = null) { }
        public static bool IsInitialized { get; set; }
        public static bool IsLoggedIn { get; set; }
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, Facebook.Unity.FacebookDelegate<Facebook.Unity.ILoginResult> callback = null) { }
        public static void LogOut() { }
    }
}

