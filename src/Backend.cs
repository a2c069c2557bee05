// Client of the game backend: guest login by device id, account state, and the JSON requests to ServerUrl; economy commands the local save answers go through NetCheckCommand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One instance for all callers. Login stores the session token that every later Request sends, and
/// replies also update the account state and the server clock.
/// </summary>
public class Backend : MonoBehaviour
{
    public enum DeviceType
    {
        /// <summary>
        /// The only device type defined.
        /// </summary>
        TEST_DEVICE = 1
    }

    public class JsonResponse
    {
        public JsonObject json;
        public bool success;
        public string command;
        public int httpStatus;

        public JsonResponse(JsonObject json, string command, int httpStatus)
        {
            this.json = json ?? new JsonObject();
            this.command = command;
            this.httpStatus = httpStatus;
            // Success needs both a 200 status and "status" equal to "ok". A failed send reaches
            // here as status 0 with an empty object, so json is never null and success is false.
            success = httpStatus == 200 && this.json.GetString("status", string.Empty) == "ok";
        }

        public override string ToString()
        {
            return command + " (" + httpStatus + "): " + json.ToString();
        }
    }

    static Backend _instance;
    /// <summary>
    /// Host-to-address table filled by GetDomainParse and shared by every caller.
    /// </summary>
    static readonly Dictionary<string, string> _domains = new Dictionary<string, string>();
    /// <summary>
    /// Matched against the action name, not the command path. Actions in this set never reach the
    /// network.
    /// </summary>
    static readonly HashSet<string> LocalCommands = new HashSet<string>
    {
        "upgrade", "skin", "unlock", "chest", "bonusChest", "dailychallenge", "conversion", "freeDiamonds", "chestOpenVideo",
        "/challenge/daily", "/career/finishNew"
    };

    public static int AccountId;
    public static string AccountName;
    public static AccountState AccountStates { get; set; }
    public static bool bIsNeedMergeCareerData;
    public static bool ForceUpdate;
    public static bool IsOldVersion;
    public static bool HasLoggedIn;
    public static bool LoginFailed;
    public static bool YouAreCheat;
    public static event Action<bool> OnLogin;

    public DeviceType deviceType;
    public string ServerUrl;
    public string OverrideMultiplayerVersion;
    string _multiplayerVersion = "1";
    /// <summary>
    /// Empty until Login succeeds, and again after ResetTokens. Every request carries it.
    /// </summary>
    string _token = string.Empty;
    long _serverTime;
    /// <summary>
    /// The server time and the local clock reading taken when it arrived, used to count forward
    /// from there.
    /// </summary>
    float _serverTimeAt;

    public static Backend Instance
    {
        get
        {
            // AddComponent runs Awake at once, and Awake sets _instance, so the getter returns the
            // new object in the same call.
            if (_instance == null)
            {
                var go = new GameObject("Backend");
                DontDestroyOnLoad(go);
                go.AddComponent<Backend>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A later Backend leaves the existing instance and its ServerUrl alone.
        if (_instance != null && _instance != this) return;
        _instance = this;
        // The developer override, else the game's server setting (127.0.0.1 here).
        ServerUrl = SystemSafety.GetValue<string>("DIY_SERVER_IP", null);
        if (string.IsNullOrEmpty(ServerUrl)) ServerUrl = GameConfig.ServerUrl;
    }

    public string myDevice
    {
        // A stored device id wins over the hardware id. The setter changes the identity that Login
        // and BindAccount send.
        get { return PlayerPrefs.GetString("backend_device", SystemInfo.deviceUniqueIdentifier); }
        set { PlayerPrefs.SetString("backend_device", value); }
    }

    public string MultiplayerVersion
    {
        get { return string.IsNullOrEmpty(OverrideMultiplayerVersion) ? _multiplayerVersion : OverrideMultiplayerVersion; }
    }

    public int ServerTimeStamp
    {
        // Counts forward from the last server time. For example, 1000 received 5.7 s ago gives
        // 1005, because the fraction is truncated.
        get { return (int)(_serverTime + (long)(Time.realtimeSinceStartup - _serverTimeAt)); }
    }

    public static string GetSocialLocalUserId()
    {
        return GetSocialLocalUserId(Social.localUser.id);
    }

    public static string GetSocialLocalUserId(string id)
    {
        // Null becomes an empty string.
        return id ?? string.Empty;
    }

    // Resolves a host through the table the backend sent (GetDomainParse); unknown hosts are returned as they are.
    public static string GetIPFromDns(string host)
    {
        string ip;
        return _domains.TryGetValue(host, out ip) ? ip : host;
    }

    #region requests
    // POSTs body (plus the session token) as JSON to ServerUrl + path and hands back the parsed reply.
    public void Request(string path, JsonObject body, Action<JsonResponse> callback)
    {
        body = body ?? new JsonObject();
        // The body is changed in place: the caller's object gets the token field.
        body["token"] = _token;
        StartCoroutine(Send(path, body, callback));
    }

    IEnumerator Send(string path, JsonObject body, Action<JsonResponse> callback)
    {
        var www = new UnityWebRequest(ServerUrl + path);
        www.method = "POST";
        www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToString()));
        www.downloadHandler = new DownloadHandlerBuffer();
        // Timeout in seconds.
        www.timeout = 20;
        yield return www.Send();
        JsonObject json = null;
        int status = 0;
        if (string.IsNullOrEmpty(www.error) && !www.isError)
        {
            json = www.downloadHandler.text.ToJson();
            // Counted as 200 only when the transfer succeeded and the text parsed; the real HTTP
            // code is not passed on.
            status = json != null ? 200 : 0;
        }
        else
        {
            Debug.LogError("Backend " + path + " failed: " + www.error);
        }
        // A session token the backend no longer knows sends the player back to the start; a state the backend reports for
        // the account (in use elsewhere, switched, overdue, resources updated) is shown by AccountHelper's popup.
        if (www.responseCode == 401 && !string.IsNullOrEmpty(body.GetString("token", string.Empty))) AccountHelper.TokenErrorBackToSplash();
        // Disposed only after responseCode has been read.
        www.Dispose();
        // The name must match an AccountState member; any other name makes Enum.Parse throw.
        if (json != null && json.ContainsKey("accountState")) AccountStates = (AccountState)Enum.Parse(typeof(AccountState), json.GetString("accountState", "Normal"));
        // Replies carrying "servertime" move the anchor that ServerTimeStamp counts from.
        if (json != null && json.ContainsKey("servertime")) SetServerTime(json.GetLong("servertime", 0));
        // The callback runs on failure too, with an empty reply and success false.
        if (callback != null) callback(new JsonResponse(json, path, status));
    }

    // A backend command: the ones the local save answers run in NetCheckCommand, the rest go to the server.
    public void Command(string command, string action, JsonObject param, Action<JsonResponse> callback)
    {
        // Locally answered actions get an empty object instead of a null parameter.
        if (LocalCommands.Contains(action))
            Singleton<NetCheckCommand>.Instance.oparateCommand(command, action, param ?? new JsonObject(), callback);
        else
            Request(command, param, callback);
    }

    void SetServerTime(long t)
    {
        _serverTime = t;
        _serverTimeAt = Time.realtimeSinceStartup;
    }

    static JsonObject Body(params object[] kv)
    {
        var o = new JsonObject();
        // Reads key/value pairs; a trailing key without a value is dropped, and a key that is not
        // a string makes the cast throw.
        for (int i = 0; i + 1 < kv.Length; i += 2) o[(string)kv[i]] = kv[i + 1];
        return o;
    }

    static Action<JsonResponse> Ok(Action<bool> callback)
    {
        // Passes on only the success flag; a null callback is allowed.
        return r => { if (callback != null) callback(r.success); };
    }

    static JsonObject LocalPlayer()
    {
        // Null when the cache manager does not exist or the save has no "player".
        var cache = Singleton<NetCacheDataManager>.Instance == null ? null : Singleton<NetCacheDataManager>.Instance.getCacheJson();
        return cache == null ? null : cache.GetJson("player");
    }
    #endregion

    #region login and account
    public void Login(Action<bool> callback)
    {
        JsonObject body = Body("device", myDevice, "facebook", AccountHelper.GetFacebookId(), "social", AccountHelper.GetSocialId(),
            "version", Application.version, "platform", BundleUtils.PlatformId, "player", LocalPlayer());
        Request("/login", body, r =>
        {
            if (!r.success)
            {
                // A banned account still records its id and name, but the login counts as failed.
                if (r.json.GetBool("banned", false))
                {
                    AccountId = r.json.GetInt("id", 0);
                    AccountName = r.json.GetString("username", string.Empty);
                    AccountStates = AccountState.Banned;
                }
                LoginFailed = true;
                HasLoggedIn = false;
                // The callback runs before the OnLogin event, on both failure and success.
                if (callback != null) callback(false);
                if (OnLogin != null) OnLogin(false);
                return;
            }
            // The token is taken before anything else, so later requests are authorized.
            _token = r.json.GetString("token", string.Empty);
            JsonObject player = r.json.GetJson("player");
            Profile.SetMine(player);
            AccountId = player.GetInt("id", 0);
            AccountName = player.GetString("username", string.Empty);
            IsOldVersion = player.GetBool("isOldVersion", false);
            ForceUpdate = player.GetBool("forceUpdate", false);
            bIsNeedMergeCareerData = r.json.GetBool("mergeCareerData", false);
            Debug.Log("Backend: logged in, user id " + AccountId);
            LoginFailed = false;
            HasLoggedIn = true;
            // The success callbacks wait until the bundles and the shared config are in place.
            StartCoroutine(LoadSharedAfterBundles(callback));
        });
    }

    // The shared config describes what the bundles hold (cars, their prices), so it is loaded once
    // they are in place; the save is then read again to take its car entries from it, and its
    // economy becomes the client's.
    IEnumerator LoadSharedAfterBundles(Action<bool> callback)
    {
        while (BundleManager.Instance != null && !BundleManager.Instance.IsFinished) yield return null;
        CloudPlayerPrefs.SharedInstance.LoadShared(ok =>
        {
            Singleton<NetCacheDataManager>.Instance.readJson("newlogin");
            EconomyHelper.Refresh(null);
            if (callback != null) callback(true);
            if (OnLogin != null) OnLogin(true);
        });
    }

    public void ResetTokens()
    {
        _token = string.Empty;
    }

    public void ChangeAccount(string facebookId, string socialId, Action<JsonResponse> callback)
    {
        Request("/account/change", Body("facebook", facebookId, "social", socialId), callback);
    }

    public void BindAccount(Action<JsonResponse> callback)
    {
        Request("/account/bind", Body("device", myDevice, "facebook", AccountHelper.GetFacebookId(), "social", AccountHelper.GetSocialId()), callback);
    }

    public void SyncAccountData(Action<bool> callback)
    {
        Request("/account/sync", Body("player", LocalPlayer()), Ok(callback));
    }

    public void UpdateProfile(JsonObject root, Action<bool, JsonResponse> callback)
    {
        Request("/profile/update", Body("player", root), r =>
        {
            // The profile is stored locally only after the server accepts it.
            if (r.success) Profile.Store();
            if (callback != null) callback(r.success, r);
        });
    }

    public void UpdateFriends(JsonObject friends, Action<bool> callback)
    {
        Request("/friends/update", Body("friends", friends), Ok(callback));
    }

    public void CheckVersion(Action<bool, string> callback)
    {
        Request("/version/check", Body("version", Application.version), r =>
        {
            if (r.success) ForceUpdate = r.json.GetBool("forceUpdate", false);
            // A reply without "update" passes "0".
            if (callback != null) callback(r.success, r.json.GetString("update", "0"));
        });
    }

    public void StatusCheck(Action<bool> callback)
    {
        // True only when the request succeeds and the reply says "online".
        Request("/status", null, r => { if (callback != null) callback(r.success && r.json.GetBool("online", false)); });
    }

    public void CheatingDetected(Action<JsonResponse> callback)
    {
        Request("/cheat", null, callback);
    }

    // The economy lives in the local save; a refresh reads it from there, as plain JSON like the
    // local commands' replies, and the client's copy (EconomyHelper) takes it.
    public void Refresh(Action<JsonResponse> callback)
    {
        var reply = Body("status", "ok", "economy", Singleton<NetCacheDataManager>.Instance.getEconomyJsonObject().ToString().ToJson());
        // No request is sent; the reply is built with status "ok" and 200, so it always counts as
        // a success.
        var response = new JsonResponse(reply, "/refresh", 200);
        // The client economy is updated before the callback runs.
        EconomyHelper.Apply(response);
        if (callback != null) callback(response);
    }
    #endregion

    #region content and social
    public void GetDomainParse()
    {
        Request("/domain", null, r =>
        {
            if (!r.success) return;
            // Cleared only after a successful reply, so a failed request keeps the old table.
            _domains.Clear();
            JsonObject data = r.json.GetJson("data");
            // Every value is stored as its string form.
            foreach (var kv in data) _domains[kv.Key] = kv.Value.ToString();
            if (CheetahImplementation.Instance != null) CheetahImplementation.Instance.OnGetDomainList(r.json);
        });
    }

    public void GetNews(Action<JsonResponse> callback, int offset)
    {
        Request("/news", Body("offset", offset), callback);
    }

    public void ClearMessages(Action<JsonResponse> callback)
    {
        Request("/messages/clear", null, callback);
    }

    public void GetMetadata(int highscoreId, Action<JsonResponse> callback)
    {
        Request("/metadata", Body("id", highscoreId), callback);
    }

    public void GetPlayerProfile(string device, Action<JsonResponse> callback)
    {
        Request("/player/profile", Body("device", device), callback);
    }

    public void Matchmaking(Action<JsonResponse> callback)
    {
        Request("/matchmaking", Body("region", MultiplayerHelper.CurrentRegion, "version", MultiplayerVersion), callback);
    }

    // A ranked race's standings; the reply holds the player's "deltaRank" and new "rank".
    public void MatchResult(string gameId, JsonArray results, Action<JsonResponse> callback)
    {
        Request("/match/result", Body("gameId", gameId, "results", results), callback);
    }

    // A ranked race left before its result: the backend takes the disconnect penalty.
    public void MatchLeave(string gameId, Action<JsonResponse> callback)
    {
        Request("/match/leave", Body("gameId", gameId), callback);
    }

    public void reportMatchCurrentStage(string gameId, int stage)
    {
        // Fire and forget: there is no callback, so failures go unnoticed here.
        Request("/match/stage", Body("gameId", gameId, "stage", stage), null);
    }

    public void Social_GetFriends(int offset, int count, Action<JsonResponse> callback)
    {
        Request("/social/friends", Body("offset", offset, "count", count), callback);
    }

    public void Social_GetInvite(int offset, int count, Action<JsonResponse> callback)
    {
        Request("/social/invite", Body("offset", offset, "count", count), callback);
    }

    public void Social_GetRecommended(int offset, int count, Action<JsonResponse> callback)
    {
        Request("/social/recommended", Body("offset", offset, "count", count), callback);
    }

    public void Social_RoomClanPlayers(int offset, int count, Action<JsonResponse> callback)
    {
        Request("/social/clan", Body("offset", offset, "count", count), callback);
    }

    public void Social_FindFriend(int offset, int count, string name, Action<JsonResponse> callback)
    {
        Request("/social/find", Body("offset", offset, "count", count, "name", name), callback);
    }

    public void Social_GetPlayersInfo(int[] ids, Action<JsonResponse> callback)
    {
        var list = new JsonArray();
        // The ids are sent as a JSON array; an empty array sends an empty list.
        foreach (int id in ids) list.Add(id);
        Request("/player/info", Body("ids", list), callback);
    }

    public void Social_IgnoreInvite(Action<JsonResponse> callback)
    {
        Request("/social/ignoreInvite", null, callback);
    }
    #endregion
}
