/*
 * Tracks which identity the player signs in with (guest, Facebook, or the platform social service
 * backed by Google Play Games) and drives the login, logout and account-binding flows around the
 * game backend. The provider choice is kept in PlayerPrefs flags, and the current account id is
 * cached and stored through SystemSafety, so InitLogin can take the same login path on the next
 * launch. A login button runs OnLoginButton, which first saves data through LogoutNew.
 * LoginAndBind and _login then sign in to the provider, fetch the backend accounts linked to it,
 * and either let the player pick one or bind a device and log in to the backend. Provider problems
 * become AccountState values through event handlers, and Update polls that state each frame to
 * show a popup that can send the player back to the splash scene. Almost everything is static; the
 * instance only wires the event handlers, reacts to settings changes and starts initialization
 * from Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;
using SimpleJson;
using I2.Loc;
using UnityEngine.SocialPlatforms;
using UnityEngine.Networking;
using System.Linq;

using UnityEngine.SceneManagement;
using U2;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class AccountHelper : MonoBehaviour
{
	/// 切换账号后 本地账户不生效 需要先登录账户才生效 这里专门标记一下
	private static bool afterLogout = false;
	/// 切换账号后 本地账户不生效 为true表示切换登录账户中了 需要打开账户管理页面
	private static bool afterLogin = false;

	/// <summary>
	/// GUEST is explicitly 0, so a default LoginType value means guest.
	/// </summary>
	public enum LoginType
	{
		GUEST = 0,
		FACEBOOK,
		SOCIAL
	}

    /// <summary>
    /// Set by _login when several linked accounts are found on the splash screen, just before
    /// SplashMenuController.OnPlayButton is called; nothing in this class clears it.
    /// </summary>
    public static bool GotoAccountMenu = false;
    /// <summary>
    /// Set true by LoginGuset and after a device bind in OverrideDeviceAndBind; nothing in this
    /// class sets it back to false.
    /// </summary>
    public static bool AllowOldSave = false;

    public static event Action OnAccountChanged;
    public static event Action OnAccountInvalid;
    public static event Action OnAccountSwitch;
    public static event Action OnAccountInUse;
    public static event Action OnAccountBanned;
    /// <summary>
    /// Backing store for Accounts, filled from the backend's "accounts" array by FetchAccounts; the
    /// getter replaces null with an empty array, so readers never see null.
    /// </summary>
    private static SimpleJson.JsonArray _accounts;
    private static string _curLoggedID = string.Empty;
    /// <summary>
    /// Persisted as 0 or 1 under "social_used", so the provider choice survives restarts; setting
    /// it true also switches NewLoggedInType to SOCIAL, while setting it false leaves
    /// NewLoggedInType unchanged.
    /// </summary>
    public static bool HasUsedSocial
    {
        get
        {
            return PlayerPrefs.GetInt("social_used", 0) > 0;
        }
        private set
        {
            if (value)
                NewLoggedInType = LoginType.SOCIAL;
            PlayerPrefs.SetInt("social_used", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Same scheme as HasUsedSocial under "facebook_used"; setting it true switches NewLoggedInType
    /// to FACEBOOK.
    /// </summary>
    public static bool HasUsedFacebook
    {
        get
        {
            return PlayerPrefs.GetInt("facebook_used", 0) > 0;
        }
        private set
        {
            if (value)
                NewLoggedInType = LoginType.FACEBOOK;
            PlayerPrefs.SetInt("facebook_used", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Cached copy of the value stored through SystemSafety under "CurLoggedID". While the cache is
    /// empty, every get reads storage again, and a set always writes storage and cache together.
    /// </summary>
    public static string CurLoggedID
    {
        get
        {
            if (string.IsNullOrEmpty(_curLoggedID))
                _curLoggedID = SystemSafety.GetValue("CurLoggedID", string.Empty);
            return _curLoggedID;
        }
        set
        {
            SystemSafety.SetValue("CurLoggedID", value);
            _curLoggedID = value;
        }
    }

    /// <summary>
    /// InitLogin sets OnAccountLogin to true and nothing in this class resets it, so after
    /// InitLogin this reports true whatever OnRealLogin holds.
    /// </summary>
    public static bool IsRealLogin
    {
        get { return OnRealLogin || OnAccountLogin; }
    }

    /// <summary>
    /// True for a live online login rather than a resume from offline-synced data. InitLogin
    /// derives it from GetSyncedOffline, and OnLoginButton holds it true while LoginAndBind runs.
    /// _login only fetches and selects linked accounts while it is true.
    /// </summary>
    public static bool OnRealLogin { get; set; }
    public static bool OnAccountLogin { get; set; }
    public static bool FB_IsLoggedIn { get; set; }            // Facebook 连接成功
    public static bool Social_IsLoggedIn { get; set; }        // Social 连接成功

    /// <summary>
    /// Written by the HasUsed setters, LoginGuset and InitLogin; this class never reads it.
    /// </summary>
    public static LoginType NewLoggedInType { get; set; }

    public static bool AccountsFetchSuccess { get; private set; }
    /// <summary>
    /// True while a Facebook or social SDK prompt is pending; CanDoLogin refuses new logins while
    /// it is set.
    /// </summary>
    public static bool IsLoggingIn { get; private set; }

    /// <summary>
    /// If both flags are set, Facebook wins; with neither set the player counts as a guest.
    /// </summary>
    public static LoginType CurrentLoginType
    {
        get
        {
            if (HasUsedFacebook)
                return LoginType.FACEBOOK;
            else if (HasUsedSocial)
                return LoginType.SOCIAL;
            else
                return LoginType.GUEST;
        }
    }

    public static SimpleJson.JsonArray Accounts
    {
        get
        {
            if (_accounts == null)
            {
                _accounts = new SimpleJson.JsonArray();
            }
            return _accounts;
        }
        private set
        {
            _accounts = value;
        }
    }

    /// <summary>
    /// Returns an empty string rather than null when Facebook is not signed in, so the result can
    /// go straight to the backend or the profile.
    /// </summary>
    public static string GetFacebookId()
    {
        return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : string.Empty;
    }

    /// <summary>
    /// Uses the same Backend.GetSocialLocalUserId conversion as the friend list and OnSocialLogin,
    /// so ids sent to the backend share one format.
    /// </summary>
    public static string GetSocialId()
    {
        if (Social.localUser.authenticated)
        {
            return Backend.GetSocialLocalUserId();
        }
        return string.Empty;
    }

    /// <summary>
    /// Asks the backend which accounts are linked to the current Facebook and social ids; the id of
    /// any provider that is not signed in is sent as an empty string. Accounts is replaced only on
    /// success. On failure the callback still runs and gets whatever Accounts held before, which is
    /// an empty array if it was never filled.
    /// </summary>
    public static void FetchAccounts(Action<SimpleJson.JsonArray> callback = null)
    {
       Backend.Instance.ChangeAccount(GetFacebookId(), GetSocialId(), json =>
       {
           AccountsFetchSuccess = json.success;
           if (json.success)
           {
               Accounts = json.json.GetArray("accounts");
               if (Accounts == null)
               {
                   Debug.LogError("account fetch error #1");
               }
               else if (!json.success)
               {
                   Debug.LogError("account fetch error #2");
               }
               Debug.Log("Account count: " + Accounts.Count);
               Debug.Log("Accounts: " + Accounts.ToString());
           }
           if (callback != null)
               callback(Accounts);
       } );
    }

    static bool Is3thAccountValid()
    {
        bool isOK = true;
        if (HasUsedFacebook)
        {
            isOK = FB.IsLoggedIn && !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId);
        }
        else if (HasUsedSocial)
        {
            isOK = Social.localUser.authenticated && !string.IsNullOrEmpty(Social.localUser.id);
        }

        isOK = true;

        return isOK;
    }

    /// <summary>
    /// 连接状态和环境中的账户不匹配，说明账户已经切换了
    /// </summary>
    /// <returns></returns>
    private static bool Is3thAccountChanged()
    {
        // The test is a substring match. It reports a change only when the provider id does not
        // occur anywhere in CurLoggedID, and an empty provider id never counts as a change. For
        // example, a CurLoggedID of "g123" and a provider id of "123" count as unchanged.
        if (Is3thAccountValid())
        {
            var curLoginID = Get3thAccoutID();
            if (!string.IsNullOrEmpty(curLoginID))
            {
                if (!CurLoggedID.Contains(curLoginID))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same Facebook-before-social priority as CurrentLoginType; guests get an empty
    /// string.
    /// </summary>
    private static string Get3thAccoutID()
    {
        if (HasUsedFacebook)
        {
            return Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        }
        else if (HasUsedSocial)
        {
            return Social.localUser.id;
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// 连接是否正常
    /// </summary>
    /// <returns></returns>
    private static bool Is3thAccountOK()
    {
        // Returns false after raising OnAccountInvalid or OnAccountSwitch; the handlers wired in
        // Awake turn these into AccountState values that AccountStatesCheck then shows. With no
        // handler subscribed, for example before Awake, only false is returned.
        if (!Is3thAccountValid())
        {

            //游戏登陆状态正常但是连接失效,fb sociall端登陆失效,
            if (OnAccountInvalid != null)
            {
                OnAccountInvalid();
            }
                
            return false;
        }

        //切换账户，游戏这边状态正常，ios环境这边失效
        if (Is3thAccountChanged())
        {
            if (OnAccountSwitch != null)
            {
                OnAccountSwitch();
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// When Facebook is already the active provider and signed in, no SDK call is made.
    /// callback(true) runs only if Is3thAccountOK passes; otherwise the callback is not invoked and
    /// the problem shows up through AccountState.
    /// </summary>
    private static void FacebookLogin(Action<bool> callback)
    {        
        if (CurrentLoginType == LoginType.FACEBOOK && FB.IsLoggedIn)
        {            
            if (Is3thAccountOK())
            {
                callback(true);
            }
            return;
        }

        //交叉注销，注销google服务
        PlayGamesPlatform.Instance.SignOut();

        // Set before the SDK dialog opens and cleared in its result handler whatever the outcome,
        // so CanDoLogin blocks other logins meanwhile.
        IsLoggingIn = true;
        Debug.Log("AccountHelper.FacebookLogin");

        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
        {
            IsLoggingIn = false;
            if (FB.IsLoggedIn)
            {
                // OnFacebookLogin switches the persisted provider flags and CurLoggedID before the
                // callback reports success.
                OnFacebookLogin(AccessToken.CurrentAccessToken.UserId);
            }
            else
            {
                Debug.LogError("Facebook login failed: " + result.Error);
            }
            // Success is judged by FB.IsLoggedIn after the dialog, not by fields of result.
            callback(FB.IsLoggedIn);
        });
    }

    /// <summary>
    /// Wraps Social.localUser.Authenticate; it clears the IsLoggingIn flag that SocialLogin set,
    /// and callback may be null.
    /// </summary>
    private static void UseSocialLoginAPI(Action<bool, string> callback)
    {
        Social.localUser.Authenticate((bool suc, string msg) => 
        {
            IsLoggingIn = false;
            if (callback != null)
                callback(suc, msg);
        });
    }

    private static bool IsSocialAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// The four instance handlers are subscribed to the static events in Awake. Each only records
    /// an AccountState and logs it; the popup follows on the next Update through
    /// AccountStatesCheck.
    /// </summary>
    void _OnAccountInvalid()
    {
        Backend.AccountStates = AccountState.InOverdue;
        Debug.LogError("Account in Overdue");
    }

    void _OnAccountSwitch()
    {
        Backend.AccountStates = AccountState.InSwitched;
        Debug.LogError("Account in Changed");
    }

    void _OnAccountInUse()
    {
        Backend.AccountStates = AccountState.InUse;
        Debug.LogError("Account in Use");
    }

    void _OnAccountBanned()
    {
        Backend.AccountStates = AccountState.Banned;
        Debug.LogError("Account in Banned");
    }

    /// <summary>
    /// Takes one of three paths. If social is already the active provider, it only runs the
    /// validity check and calls back only on success. If the platform has not authenticated yet, it
    /// prompts the user. Otherwise it adopts the authenticated id at once. Unlike FacebookLogin it
    /// does not sign out of the other SDK, although OnSocialLogin clears the Facebook flag.
    /// </summary>
    private static void SocialLogin(Action<bool> callback)
    {
        U2.Debugger.LogFormatColor("green","SocialLogin Social.localUser.id = {0}" ,Social.localUser.id);
        if (CurrentLoginType == LoginType.SOCIAL)
        {
            U2.Debugger.LogFormatColor("green", "CurrentLoginType == LoginType.SOCIAL");
            if (Is3thAccountOK())
            {            
                callback(true);
            }
            return;
        }

        U2.Debugger.LogFormatColor("green", "CurrentLoginType == LoginType.GUEST");
        if (!IsSocialAuthenticated())
        {
            U2.Debugger.LogFormatColor("green", "CurrentLoginType == LoginType.GUEST 1");
            // Cleared again inside UseSocialLoginAPI's callback.
            IsLoggingIn = true;

            UseSocialLoginAPI((bool success, string msg) => 
            {
                if (IsSocialAuthenticated())
                {
                    OnSocialLogin(Backend.GetSocialLocalUserId());
                }
                else
                {
                    Debug.LogError("Social login failed: " + msg);
                }
                callback(IsSocialAuthenticated());
            });
           return;
        }
        // The platform user is already authenticated, so the id is taken without a prompt.
        OnSocialLogin(Backend.GetSocialLocalUserId());
        U2.Debugger.LogFormatColor("green", "CurrentLoginType == LoginType.GUEST 2");
        callback(IsSocialAuthenticated());
       
    }

    /// <summary>
    /// Uses a default Play Games configuration, enables its logging only in debug builds, and
    /// activates it as the Social API implementation that the Social.localUser calls in this class
    /// rely on. Awake runs it before Facebook is initialized.
    /// </summary>
    public static void ActivateGooglePlay()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
               .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// The callback runs whether or not initialization succeeded; Awake uses it to start InitLogin.
    /// </summary>
    public static void ActivateFacebook(Action callback=null)
    {
        FB.Init(() =>
        {
            if (FB.IsInitialized)
                FB.ActivateApp();
            else
                Debug.LogError("Failed to Initialize the Facebook SDK");
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// When the user is not authenticated or loading fails, the callback gets an empty list rather
    /// than nothing. Friend ids go through Backend.GetSocialLocalUserId like the player's own id.
    /// </summary>
    public static void GetSocialFriends(Action<List<string>> callback)
    {
        List<string> friends = new List<string>();
        if (!Social.localUser.authenticated)
        {
            callback(friends);
            return;
        }
        Social.localUser.LoadFriends(ok =>
        {
            if (ok)
            {
                foreach (var friend in Social.localUser.friends)
                {
                    friends.Add(Backend.GetSocialLocalUserId(friend.id));
                }
            }
            else
            {
                Debug.LogError("social friend load error");
            }
            callback(friends);
        });
    }

    /// <summary>
    /// Walks the Graph API friend pages recursively, carrying currentList through each call. A page
    /// with data appends its ids and follows paging.cursors.after; a page without data, or a
    /// missing cursor, ends the walk and hands over the whole list.
    /// </summary>
    public static void GetFacebookFriends(Action<List<string>> callback, List<string> currentList = null, string after = "")
    {
        if (currentList == null)
            currentList = new List<string>();
        if (!FB.IsLoggedIn)
        {
            callback(currentList);
            return;
        }
        FB.API(
            "/me/friends" + after,
            Facebook.Unity.HttpMethod.GET,
                result =>
                {
                    try
                    {
                        // Any parse problem, such as a missing "data" or "paging" object, drops
                        // into the catch and returns the ids collected so far.
                        var json = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(result.RawResult);
                        var data = json.GetArray("data");

                        Debug.Log("Facebook friends found: " + data.Count);

                        if (data.Count > 0)
                        {
                            foreach (JsonObject datum in data)
                            {
                                var id = datum.GetString("id");
                                currentList.Add(id);
                            }

                            var paging = json.GetJson("paging");
                            var cursors = paging.GetJson("cursors");
                            // Example: the first call requests "/me/friends", gets 3 ids and
                            // cursor "abc", adds them, then requests "/me/friends?after=abc". If
                            // that page is empty, the callback gets the 3 ids.
                            if (cursors.ContainsKey("after"))
                            {
                                GetFacebookFriends(callback, currentList, "?after=" + cursors.GetString("after"));
                            }
                            else
                            {
                                callback(currentList);
                            }
                        }
                        else
                        {
                            Debug.Log("Facebook friends done: " + currentList.Count);
                            callback(currentList);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Facebook friend error: " + ex.Message);
                        callback(currentList);
                    }
                }
        );
    }

    /// <summary>
    /// Collects social friends and then Facebook friends one after the other into one JsonObject,
    /// adding a key only for a non-empty list. When both are empty it reports true without
    /// contacting the backend.
    /// </summary>
    public static void UpdateFriends(Action<bool> callback)
    {
        var friends = new SimpleJson.JsonObject();
        GetSocialFriends(socialFriends =>
        {
            if (socialFriends.Count > 0)
            {
                friends["social"] = socialFriends;
            }
            GetFacebookFriends(facebookFriends =>
            {
                if (facebookFriends.Count > 0)
                {
                    friends["facebook"] = facebookFriends;
                }
                if (friends.Count > 0)
                {
                    Debug.Log("update friends: " + friends.ToString());
                    Backend.Instance.UpdateFriends(friends, callback);
                }
                else
                {
                    Debug.Log("update friends: No friends found");
                    callback(true);
                }
            }, null, string.Empty);
        });
    }

    /// <summary>
    /// Clearing social before setting Facebook leaves NewLoggedInType at FACEBOOK. The Facebook id
    /// is stored in the profile only when the profilePicture setting is "On", and the social entry
    /// is emptied so the profile points at one provider.
    /// </summary>
    static void OnFacebookLogin(string id)
    {
        HasUsedSocial = false;
        HasUsedFacebook = true;
        ProfileHelper.SetObject("facebook", SettingsManager.Instance.GetStringByName("profilePicture") == "On" ? id : "", false);
        ProfileHelper.SetObject("social", string.Empty, false);
        Debug.Log("Facebook ID: " + id);
        CurLoggedID = id;
    }

    /// <summary>
    /// Mirrors OnFacebookLogin for the social provider. It also replaces the default username
    /// "Player" with the platform user name, but leaves any other username alone.
    /// </summary>
    public static void OnSocialLogin(string id)
    {
        HasUsedSocial = true;
        HasUsedFacebook = false;
        Debug.Log("google login finished, start refresh account");
        CurLoggedID = id;
        if (Profile.GetProfile().GetUsername() == "Player")
            ProfileHelper.SetObject("username", Social.localUser.userName, true);
        ProfileHelper.SetObject("social", SettingsManager.Instance.GetStringByName("profilePicture") == "On" ? id : "", false);
        ProfileHelper.SetObject("facebook", "", false);
    }

    /// <summary>
    /// Returns the client to guest state: it clears both provider flags and signs out of both SDKs.
    /// It marks the backend as logged in with a Normal AccountState, which also stops
    /// AccountStatesCheck from showing its popup. CurLoggedID and NewLoggedInType are left as they
    /// were.
    /// </summary>
    public static void OnLogoutSuc()
    {
        Debug.Log("devtrace : OnLogoutSuc");
        HasUsedFacebook = false;
        HasUsedSocial = false;
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        PlayGamesPlatform.Instance.SignOut();
        IsLoggingIn = false;

        Backend.LoginFailed = false;
        Backend.HasLoggedIn = true;
        Backend.AccountStates = AccountState.Normal;
    }

    /// <summary>
    /// Signs nothing out: it uploads CloudPlayerPrefs and then syncs account data. Only the
    /// SyncAccountData result is passed to the callback.
    /// </summary>
    public static void LogoutNew(Action<bool> callback = null)
    {
        Debug.Log("LogoutNew --------------------------");

        CloudPlayerPrefs.Instance.SaveToBackend(suc =>
        {
            Backend.Instance.SyncAccountData(success =>
            {
                Debug.Log("SyncAccountData -------- result = " + success);
                if (callback != null)
                    callback(success);
            });
        });
    }

    /// <summary>
    /// Logs in to the backend as a guest. Provider flags and SDK sessions are cleared through
    /// OnLogoutSuc only after the backend succeeds, so a failed attempt keeps the previous provider
    /// state.
    /// </summary>
    public static void LoginGuset(Action<bool> callback = null)
    {
        NewLoggedInType = LoginType.GUEST;
        OnRealLogin = true;
        IsLoggingIn = false;

        afterLogout = false;
        AllowOldSave = true;
        Debug.Log("Login after logout!");
        BackendLogin(success =>
        {
            if (success)
            {
                OnLogoutSuc();
                PopupController.Instance.Hide();
            }
            if (callback != null)
                callback(success);
        }       
        );
    }

    public static void LoginAndBind(LoginType type, Action<bool> callback = null, bool clearSave = true)
    {
        // Refuses while HttpHelper still has requests pending, showing the login-failed popup and
        // never invoking the callback.
        if (HttpHelper.Instance.HasActiveRequests())
        {
            Debug.LogError("cant login, there is active requests");
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("LOGIN_FAILED"), ScriptLocalization.Get("LOGIN_FAILED_CONTENT"), null, true, true);
            return;
        }

        Debug.Log("AccountHelper.LoginAndBind");

        // The waiting popup appears for a live login or when data was not synced offline. A GUEST
        // type leaves the pattern key empty.
        bool isShowing = !LocalDataManager.Instance.GetSyncedOffline() || OnRealLogin;
        if (isShowing)
        {
            string Pattern = string.Empty;
            if (type == LoginType.FACEBOOK)
                Pattern = "LOGIN_PLAY_FACEBOOK";
            else if (type == LoginType.SOCIAL)
                Pattern = "LOGIN_PLAY_GP";

             PopupController.Instance.ShowWaitForServer(ScriptLocalization.Get("LOGIN"), ScriptLocalization.Get(Pattern));
        }        

        _login(type, callback);
    }

    /// <summary>
    /// After the provider step there are three paths. Failure or guest leads to a guest backend
    /// login, a resume from offline data leads straight to a backend login, and a live login
    /// fetches linked accounts to select or bind.
    /// </summary>
    static void _login(LoginType type, Action<bool> callback)
    {
        Login(type, success =>
        {
            if (success)
            {
                // Login succeeds only for FACEBOOK or SOCIAL, so after these two assignments
                // exactly one flag is set.
                HasUsedFacebook = type == LoginType.FACEBOOK;
                HasUsedSocial = type == LoginType.SOCIAL;
            }

            // The provider flags change only on success. A failed attempt lands here whatever
            // earlier provider flag is still set, and falls back to a guest backend
            // login behind a failure popup.
            if (!success || CurrentLoginType == LoginType.GUEST)
            {
                PopupController.Instance.ShowPlainText(ScriptLocalization.Get("LOGIN_FAILED"), ScriptLocalization.Get("LOGIN_FAILED_CONTENT"), null, true, true);
                Debug.LogError("Login straight to backend because not logged in to social/facebook");
                BackendLogin(s =>
                {
                    if (s) PopupController.Instance.Hide();
                    if (callback != null)
                        callback(s);
                });
                return;
            }

            if (!OnRealLogin)
            {
                BackendLogin(callback);
                return;
            }

            FetchAccounts(accountList =>
            {
                // With more than one linked account the player has to choose. On the splash screen
                // the play button is triggered with GotoAccountMenu set, and on the main menu the
                // account selection menu opens. The callback is not invoked on this path.
                if (accountList.Count > 1)
                {
                    string header = I2.Loc.ScriptLocalization.Get("ACCOUNT_SELECT_HEADER");
                    string content = I2.Loc.ScriptLocalization.Get("ACCOUNT_SELECT_CONTENT");
                    PopupController.Instance.ShowPlainText(header, content, ok =>
                    {
                        if (Utils.IsSplashScreen())
                        {
                            GotoAccountMenu = true;
                            SplashMenuController.Instance.OnPlayButton();
                        }
                        else if (Utils.IsMainMenu())
                            MenuStateController.Instance.OpenMenu(MenuState.ACCOUNT_SELECT);
                    }, true, true);
                }
                else
                {
                    // With zero or one linked account, binding uses that account's "device" value,
                    // or this device's unique identifier when the backend returned none. For
                    // example, [{"device":"d1"}] binds "d1".
                    string device = accountList.Count > 0 ? ((JsonObject)accountList[0]).GetString("device") : SystemInfo.deviceUniqueIdentifier;
                    OverrideDeviceAndBind(device, s => 
                    {
                        if (s)
                            PopupController.Instance.Hide();                       
                        if (callback != null)
                            callback(s);
                    });  
                }                              
            });
        });
    }

    /// <summary>
    /// Thin wrapper over StartupHelper.Instance.BackendLogin; callback may be null.
    /// </summary>
    static void BackendLogin(Action<bool> callback = null)
    {
        Debug.Log("AccountHelper.BackendLogin");

        StartupHelper.Instance.BackendLogin(success =>
        {
            if (callback != null)
                callback(success);
        }, true);
    }

    /// <summary>
    /// Resets backend tokens before any provider call. GUEST cannot be bound, so it reports false
    /// at once.
    /// </summary>
    public static void Login(LoginType type, Action<bool> callback)
    {
        Debug.Log("AccountHelper.Login " + type);
        Backend.Instance.ResetTokens();
        if (type == LoginType.FACEBOOK)
        {
            FacebookLogin(callback);
        }
        else if (type == LoginType.SOCIAL)
        {
            SocialLogin(callback);
        }
        else
        {
            Debug.LogError(type + " not valid to bind");
            callback(false);
        }
    }

    /// <summary>
    /// myDevice is swapped only around the BindAccount call and restored as soon as that call
    /// returns, not when its response arrives. The bind response is not inspected, and a backend
    /// login with AllowOldSave set follows either way.
    /// </summary>
    public static void OverrideDeviceAndBind(string device, Action<bool> callback)
    {
        Debug.Log("Account was changed to " + device + "! Re-login");

        string oldDevice = Backend.Instance.myDevice;
        Backend.Instance.myDevice = device;

        Backend.Instance.BindAccount(bindResponse =>
        {
            AllowOldSave = true;
            BackendLogin(callback);
        });

        Backend.Instance.myDevice = oldDevice;
    }

    /// <summary>
    /// The isKickOut guard turns repeated calls into no-ops while it stays set. Otherwise this
    /// clears the offline-sync mark, returns to guest state, drops persistent singletons and
    /// bundles, reloads the init scene, and resets menu and popup state.
    /// </summary>
    public static void TokenErrorBackToSplash()
    {
        Debug.Log("devtrace : TokenErrorBackToSplash");
        if (!SplashMenuController.isKickOut)
        {
            SplashMenuController.isKickOut = true;

            LocalDataManager.Instance.SetSyncedOffline(false);
            OnLogoutSuc();
            SingletonInstanceController.ClearDontDestory();
            BundleManager.Instance.Clear();

            SceneManager.LoadScene(Singleton.initScene);
            MenuStateController.ResetMenu();
            MenuStateController.initMainMenu = false;
            PopupController.ForceKeepOpen = false;
            PopupController.Instance.Hide();
        }
    }

    /// <summary>
    /// 先登出再切换到登录页面
    /// </summary>
    public static void LogoutAndToSplash()
    {
        // Shows a waiting popup, saves data, then logs in as guest. The scene reloads only when
        // the main menu is open, and any failure shows the offline logout popup.
        PopupController.Instance.ShowWaitForServer(I2.Loc.ScriptLocalization.Get("LOGOUT"), I2.Loc.ScriptLocalization.Get("ASYNC_DATA"));
        LogoutNew(suc =>
        {
            if(suc)
            {
                LoginGuset(success =>
                {
                    if (success)
                    {
                        if (Utils.IsMainMenu())
                        {
                            SingletonInstanceController.ClearDontDestory();
                            BundleManager.Instance.Clear();

                            SceneManager.LoadScene(Singleton.initScene);
                            MenuStateController.ResetMenu();
                            MenuStateController.initMainMenu = false;
                        }
                    }
                    else
                    {
                        PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("OFFLINE_LOGOUT"), I2.Loc.ScriptLocalization.Get("OFFLINE_LOGOUT_CONTENT"), null, true, true);
                    }
                }
                );
            }
            else
            {               
                PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("OFFLINE_LOGOUT"), I2.Loc.ScriptLocalization.Get("OFFLINE_LOGOUT_CONTENT"), null, true, true);
            }
        });
    }

    /// <summary>
    /// 判断当前是否能登陆
    /// </summary>
    /// <returns></returns>
    public static bool CanDoLogin()
    {
        // 断开连接又重连 有时候会导致后台登陆失败 
        if (!Backend.HasLoggedIn || IsLoggingIn)
        {
            // Each reason is logged separately, so both appear when both conditions hold.
            if (!Backend.HasLoggedIn)
                Debug.LogError("Cannot login because backend not logged in");
            if (IsLoggingIn)
                Debug.LogError("Cannot login because accounthelper is logging in");
            return false;
        }

        return true;
    }

    /// <summary>
    /// 当前环境是否可以登陆
    /// 供 AccountHelper.OnLoginButton LoginScreenController.OnLoginButton调用
    /// </summary>
    /// <returns></returns>
    public static bool CanLogin()
    {
        //只有关闭网络是不能登录的，一开始可能因为网络问题backend登录失败，这个时候是可以登录的！
        if (UI.CheckNetErrorAndShow(true, I2.Loc.ScriptLocalization.Get("OFFLINE_LOGIN"), I2.Loc.ScriptLocalization.Get("OFFLINE_LOGIN_CONTENT")))
        {
            return false;
        }

        // Reached only when the network check passes; a backend that has not logged in still
        // blocks here through CanDoLogin.
        return CanDoLogin();
    }

    /// <summary>
    /// 当前环境可不可以登出
    /// 供LoginRegisterPopup.OnLogoutButton OnLoginButton调用
    /// </summary>
    /// <returns></returns>
    public static bool CanLoginOut()
    {
        //只有关闭网络是不能登录的，一开始可能因为网络问题backend登录失败，这个时候是可以登录的！
        if (UI.CheckNetErrorAndShow(true, I2.Loc.ScriptLocalization.Get("OFFLINE_LOGOUT"), I2.Loc.ScriptLocalization.Get("OFFLINE_LOGOUT_CONTENT")))
        {
            return false;
        }

        // Same backend gate as CanLogin, with logout wording for the network popup.
        return CanDoLogin();
    }

    /// <summary>
    /// Saves data through LogoutNew first, then holds OnRealLogin true for the duration of
    /// LoginAndBind so that _login fetches linked accounts. On success it returns to the previous
    /// menu, and on failure it shows the offline login popup.
    /// </summary>
    public static void OnLoginButton(LoginType type, Action<bool> callback = null)
    {
        if (!CanLogin())
        {
            if (callback != null) callback(false);
            return;
        }

        LogoutNew(suc => 
        {
            if(suc)
            {
                OnRealLogin = true;
                LoginAndBind(type, success =>
                {
                    OnRealLogin = false;
                    if (success)
                    {
                        MenuStateController.Instance.PreviousMenu();
                    }
                    else
                    {
                        PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("OFFLINE_LOGIN"), I2.Loc.ScriptLocalization.Get("OFFLINE_LOGIN_CONTENT"), null, true, true);
                    }
                    if (callback != null) callback(success);
                }, true);
            }
            else
            {
                PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("OFFLINE_LOGIN"), I2.Loc.ScriptLocalization.Get("OFFLINE_LOGIN_CONTENT"), null, true, true);
                if (callback != null) callback(suc);
            }
        });
    }

    /// <summary>
    /// Subscribes the handlers to the static events and initializes Play Games before Facebook.
    /// InitLogin runs only from the Facebook init callback, so both SDKs are set up before a login
    /// is attempted.
    /// </summary>
    void Awake()
    {
        Debug.Log("has used social: " + HasUsedSocial);
        Debug.Log("has used facebook: " + HasUsedFacebook);

        OnAccountInvalid += _OnAccountInvalid;
        OnAccountSwitch += _OnAccountSwitch;
        OnAccountInUse += _OnAccountInUse;
        OnAccountBanned += _OnAccountBanned;
        SettingsManager.Setting.OnSettingChanged += OnSettingsChanged;

        // Initialize google play 
        ActivateGooglePlay();

        Singleton<NetCheckCommand>.Instance.init();
        Singleton<NetCacheDataManager>.Instance.writeJson(true, "netcheckcommand init");

        ActivateFacebook(() =>
        {
            InitLogin();
        });     
    }

    /// <summary>
    /// Removes the subscriptions made in Awake so the static events stop calling into this
    /// destroyed instance.
    /// </summary>
    void OnDestroy()
    {
        OnAccountInvalid -= _OnAccountInvalid;
        OnAccountSwitch -= _OnAccountSwitch;
        OnAccountInUse -= _OnAccountInUse;
        OnAccountBanned -= _OnAccountBanned;

        SettingsManager.Setting.OnSettingChanged -= OnSettingsChanged;
    }

    /// <summary>
    /// Fills CurLoggedID only when it is empty and the data was synced offline, taking the id from
    /// cached player info for the active provider, or the device id for guests.
    /// </summary>
    public static void SetCurLoggedID()
    {
        if (!string.IsNullOrEmpty(CurLoggedID))
            return;

        if (!LocalDataManager.Instance.GetSyncedOffline())
            return;

        if (HasUsedFacebook)
            CurLoggedID = Singleton<NetCacheDataManager>.Instance.playerInfo._facebook;
        else if (HasUsedSocial)
            CurLoggedID = Singleton<NetCacheDataManager>.Instance.playerInfo._social;
        else
            CurLoggedID = Singleton<NetCacheDataManager>.Instance.playerInfo._device;
    }

    /// <summary>
    /// On first launch the backend device is reset to this device's identifier. OnRealLogin comes
    /// from the offline-sync mark, and the last used provider is resumed with clearSave false.
    /// Social is checked before Facebook here, the reverse of CurrentLoginType.
    /// </summary>
    public static void InitLogin()
    {
        Debug.Log("devtrace : initLogin");
        if (StartupHelper.IsFirstLaunch)
        {
            Debug.Log("Clear device because first launch");
            Backend.Instance.myDevice = SystemInfo.deviceUniqueIdentifier;
        }        

        //判断当前时候离线状态
        OnRealLogin = !LocalDataManager.Instance.GetSyncedOffline();
        OnAccountLogin = true;
        if (OnRealLogin)
        {
            //有登录相关的请求的时候会遮罩，这里先显示遮罩避免一帧异常
            PopupController.Instance.ShowWaitForServer(I2.Loc.ScriptLocalization.Get("ASYNC_DATA"), I2.Loc.ScriptLocalization.Get("OFFLINE_LOGIN_CONTENT"));
        }

        if (HasUsedSocial)
        {
            NewLoggedInType = LoginType.SOCIAL;
            LoginAndBind(LoginType.SOCIAL, null, false);
        }
        else if (HasUsedFacebook)
        {
            NewLoggedInType = LoginType.FACEBOOK;
            LoginAndBind(LoginType.FACEBOOK, null, false);
        }
        else
        {
            NewLoggedInType = LoginType.GUEST;
            BackendLogin();
        }
    }

    /// <summary>
    /// Reacts only to the profilePicture key. When it is "On" and a provider is in use, both ids
    /// are written, with an empty string for a provider that is not signed in; otherwise both are
    /// cleared. CloudPlayerPrefs is saved after either branch.
    /// </summary>
    void OnSettingsChanged(string key)
    {
        if (key == "profilePicture")
        {
            if (SettingsManager.Instance.GetStringByName(key) == "On" && CurrentLoginType != LoginType.GUEST)
            {
                ProfileHelper.SetObject("facebook", GetFacebookId());
                ProfileHelper.SetObject("social", GetSocialId());
            }
            else
            {
                ProfileHelper.SetObject("facebook", string.Empty);
                ProfileHelper.SetObject("social", string.Empty);
            }
            CloudPlayerPrefs.Instance.Save();
        }
    }

    /// <summary>
    /// For each known non-Normal state it builds a localized title and message; a Banned message
    /// also carries the account name and id. Unlisted states return without a popup. Confirming the
    /// popup calls TokenErrorBackToSplash, and ForceKeepOpen is set here and cleared there.
    /// </summary>
    void AccountStatesCheck()
    {
        if (Backend.AccountStates != AccountState.Normal)
        {
            string title = string.Empty;
            string content = string.Empty;
            switch (Backend.AccountStates)
            {
                case AccountState.InUse:
                    title = ScriptLocalization.Get("ACCOUNT_IN_USE");
                    content = ScriptLocalization.Get("ACCOUNT_LOCKED");
                    break;
                case AccountState.InSwitched:
                    title = ScriptLocalization.Get("ACCOUNT_TITLE_CHANGED");
                    content = ScriptLocalization.Get("ACCOUNT_CHANGED");
                    break;
                case AccountState.InOverdue:
                    title = ScriptLocalization.Get("ACCOUNT_TITLE_OVERDUE");
                    content = ScriptLocalization.Get("ACCOUNT_OVERDUE");
                    break;
                case AccountState.Banned:
                    title = ScriptLocalization.Get("ERROR");
                    content = ScriptLocalization.Get("HACK_BANNED") + string.Format("\nName:{0} Id:{1}", Backend.AccountName, Backend.AccountId);
                    break;
                case AccountState.HotFix:
                    title = ScriptLocalization.Get("RESOURCE_UPDATE_TITLE");
                    content = ScriptLocalization.Get("RESOURCE_INGAME_DESC");
                    break;
                default:
                    return;
            }
            PopupController.Instance.ShowPlainText(title, content, ok => TokenErrorBackToSplash(), true, true);
            PopupController.ForceKeepOpen = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polls every frame because the state can be changed from event handlers and backend
        // callbacks at any time.
        AccountStatesCheck();
    }

    //登陆超时
    static bool m_bIsLoginGameCenter = false;
    static bool m_bWaitGCTimeOut = false;
    static float m_fWaitTime = 0.0f;
}
