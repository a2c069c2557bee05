// GENERATED SKELETON (Google Play Games plugin for Unity (GooglePlayGames)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace GooglePlayGames
{
    public partial class PlayGamesPlatform
    {
        public static GooglePlayGames.PlayGamesPlatform Activate() { return default; }
        public static bool DebugLogEnabled { get; set; }
        public static void InitializeInstance(GooglePlayGames.BasicApi.PlayGamesClientConfiguration configuration) { }
        public static GooglePlayGames.PlayGamesPlatform Instance { get; set; }
        public virtual void SignOut() { }
    }
}

