// GENERATED SKELETON (game backend client (global class; also `using Backend;` as namespace in NetCheckCommand.cs)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class Backend
{
    public static dynamic AccountId;
    public static dynamic AccountName;
    public static AccountState AccountStates { get; set; }
    public static bool bIsNeedMergeCareerData;
    public static bool ForceUpdate;
    public static string GetIPFromDns(string a0) { return default; }
    public static string GetSocialLocalUserId() { return default; }
    public static string GetSocialLocalUserId(dynamic a0) { return default; }
    public static bool HasLoggedIn;
    public static Backend Instance;
    public static bool IsOldVersion;
    public static bool LoginFailed;
    public static event Action<bool> OnLogin;
    public static bool YouAreCheat;
    public virtual void BindAccount(Action<dynamic> a0) { }
    public virtual void ChangeAccount(string a0, string a1, Action<dynamic> a2) { }
    public virtual void CheatingDetected(Action<Backend.JsonResponse> a0) { }
    public virtual void CheckVersion(Action<dynamic, dynamic> a0) { }
    public virtual void ClearMessages(Action<Backend.JsonResponse> a0) { }
    public Backend.DeviceType deviceType;
    public virtual void GetDomainParse() { }
    public virtual void GetMetadata(int a0, Action<Backend.JsonResponse> a1) { }
    public virtual void GetNews(Action<Backend.JsonResponse> a0, int a1) { }
    public virtual void GetPlayerProfile(string a0, Action<Backend.JsonResponse> a1) { }
    public virtual void Login(Action<dynamic> a0) { }
    public virtual void Matchmaking(Action<Backend.JsonResponse> a0) { }
    public string MultiplayerVersion { get; set; }
    public string myDevice;
    public string OverrideMultiplayerVersion;
    public virtual void Refresh(Action<Backend.JsonResponse> a0) { }
    public virtual void reportMatchCurrentStage(string a0, int a1) { }
    public virtual void ResetTokens() { }
    public int ServerTimeStamp;
    public string ServerUrl;
    public virtual void Social_FindFriend(int a0, int a1, string a2, Action<Backend.JsonResponse> a3) { }
    public virtual void Social_GetFriends(int a0, int a1, Action<Backend.JsonResponse> a2) { }
    public virtual void Social_GetInvite(int a0, int a1, Action<Backend.JsonResponse> a2) { }
    public virtual void Social_GetPlayersInfo(int[] a0, Action<Backend.JsonResponse> a1) { }
    public virtual void Social_GetRecommended(int a0, int a1, Action<Backend.JsonResponse> a2) { }
    public virtual void Social_IgnoreInvite(Action<Backend.JsonResponse> a0) { }
    public virtual void Social_RoomClanPlayers(int a0, int a1, Action<Backend.JsonResponse> a2) { }
    public virtual void StatusCheck(Action<dynamic> a0) { }
    public virtual void SyncAccountData(Action<bool> a0) { }
    public virtual void UpdateFriends(SimpleJson.JsonObject a0, Action<bool> a1) { }
    public virtual void UpdateProfile(SimpleJson.JsonObject a0, Action<dynamic, dynamic> a1) { }
    public enum DeviceType
    {
        TEST_DEVICE
    }
    
    public partial class JsonResponse
    {
        public JsonResponse(SimpleJson.JsonObject a0, string a1, int a2) { }
        public SimpleJson.JsonObject json;
        public bool success;
        public virtual string ToString() { return default; }
    }
}
