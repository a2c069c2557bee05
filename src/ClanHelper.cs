// GENERATED SKELETON (game clans) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class ClanHelper
{
    public static void Create(string a0, string a1, SimpleJson.JsonObject a2, Action<Backend.JsonResponse> a3) { }
    public static int GetMemberCount() { return default; }
    public static int GetPlayerPermission() { return default; }
    public static bool IsPlayerInClan() { return default; }
    public static bool IsPlayerInMyClan(int a0) { return default; }
    public static void Join(int a0, Action<Backend.JsonResponse> a1) { }
    public static void KickPlayer(int a0, Action<Backend.JsonResponse> a1) { }
    public static SimpleJson.JsonObject LatestResponse;
    public static void Leave(Action<Backend.JsonResponse> a0) { }
    public static void ListPlayers(int a0, Action<Backend.JsonResponse> a1) { }
    public static event Action OnClanUpdated;
    public static void Refresh(Action<Backend.JsonResponse> a0) { }
    public static void SearchClan(string a0, int a1, int a2, Action<Backend.JsonResponse> a3) { }
    public static void SearchClanRank(int a0, int a1, Action<Backend.JsonResponse> a2) { }
    public static void SetPlayerPermissions(int a0, int a1, Action<Backend.JsonResponse> a2) { }
}
