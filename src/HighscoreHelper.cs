// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class HighscoreHelper
{
    public static void FetchFriendScores(string a0, Action<List<Highscore>> a1, bool a2) { }
    public static void FetchHighscores(string fileName, string countryCode, int start, int count, string filter, Action<List<Highscore>> callback) { }
    public static float GetBestTime(string a0) { return default; }
    public static int GetPostScoreCacheCount() { return default; }
    public static void ProcessCache() { }
}
