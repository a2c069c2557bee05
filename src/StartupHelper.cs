/*
 * Runs the steps that follow a successful backend login: profile upload, clan refresh, cached
 * score upload, cloud preference load with a career star merge, tutorial flag fixes and a login
 * report to Tp2Sdk. BackendLogin is the entry point, and on failure it can prompt the user and
 * retry as many times as they confirm. The class also offers a once-per-install first-launch check
 * backed by PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJson;
using UnityEngine;

// Performs startup actions
public class StartupHelper : MonoBehaviour
{
    /// <summary>
    /// With this false, the first-launch key does not include the app version, so the check fires
    /// once per install.
    /// </summary>
    const bool FirstLaunchForEachVersion = false;

    public static StartupHelper Instance;

    public string OneSignalIdentifier;

    static bool _firstLaunch;

    /// <summary>
    /// On a fresh install the first read finds no key, defaults to 1, returns true and writes 0.
    /// Because true is cached, it stays true for the rest of that session, while later sessions
    /// read 0 and get false.
    /// </summary>
    public static bool IsFirstLaunch
    {
        get
        {
            if(!_firstLaunch)
            {
                // detect if first run, check for version investigation
                string firstLaunchKey = "first_launchv2" + (FirstLaunchForEachVersion ? Application.version : string.Empty);
                _firstLaunch = PlayerPrefs.GetInt(firstLaunchKey, 1) > 0;
                PlayerPrefs.SetInt(firstLaunchKey, 0);
            }
            return _firstLaunch;
        }
    }

    #region Unity functions

    /// <summary>
    /// A second instance only logs an error and does not subscribe; its OnDestroy unsubscribe has
    /// no effect.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            SettingsManager.Setting.OnSettingChanged += OnSettingsChanged;
        }
        else
        {
            Debug.LogError("Singleton Awake() is called even though should be destroyed");
        }
    }

    void OnDestroy()
    {
        SettingsManager.Setting.OnSettingChanged -= OnSettingsChanged;
    }

    void OnSettingsChanged(string key)
    {
    }

    void Start()
    {
        Debug.Log("Logged in to facebook: " + FB.IsLoggedIn);
        Debug.Log("Logged in to social: " + Social.localUser.authenticated);
    }

    /// <summary>
    /// Runs after every successful backend login. The clan refresh and cloud load are asynchronous
    /// and finish independently.
    /// </summary>
    void OnBackendLogin()
    {
        Debug.Log("Backend login successfull: " + Profile.GetProfile().GetUsername() + "(" + Profile.GetProfile().root.GetString("device", string.Empty) + ")");
        ProfileHelper.Upload();

        ClanHelper.Refresh(resp =>
        {
            if (!resp.success)
            {
                Debug.LogError("Clan refresh error");
            }
        });

        // Upload local time trial highscores
        if (HighscoreHelper.GetPostScoreCacheCount() > 0)
        {
            CloudPlayerPrefs.Instance.SaveToBackend(null);
        }

        CloudPlayerPrefs.Instance.LoadFromBackend(ok =>
        {
            Debug.Log("Personal 1 cloud load: " + ok);
            // For each track, the merge keeps the higher of the local career stars and the cloud
            // value, and tracks beyond the local list are appended. For example, local [3,1] with
            // three tracks and cloud stars 2, 2, 1 becomes [3,2,1].
            if (ok && Backend.bIsNeedMergeCareerData)
            {
                //合并数据
                Singleton<NetCacheDataManager>.Instance.readJson("LoadFromBackend");
                var economy = Singleton<NetCacheDataManager>.Instance.getEconomy();
                for (int i = 0; i < LevelManager.Instance.GetTrackCount(); i++)
                {
                    int nStars = CloudPlayerPrefs.Instance.GetInt("career_track" + i + "_stars");
                    Debug.Log("KLM----------------------------------------------3---nStars = " + nStars);
                    if (i < economy.careerLevelInfo.Count)
                    {
                        if (nStars > economy.careerLevelInfo[i])
                        {
                            economy.careerLevelInfo[i] = nStars;
                        }
                    }
                    else
                    {
                        economy.careerLevelInfo.Add(nStars);
                    }

                }
                Singleton<NetCacheDataManager>.Instance.writeJson(false, "LoadFromBackend");
            }

            Debug.Log("Personal 2 cloud load: " + ok);
            // Cached highscores are processed whether or not the cloud load succeeded.
            HighscoreHelper.ProcessCache();
        });
    }
    
    static void HandleNotification(OSNotificationOpenedResult result)
    {
        Debug.Log("Received push notification body: " + result.notification.payload.body);
    }

    #endregion

    /// <summary>
    /// On success the post-login work runs before the callback, and the callback fires before the
    /// Tp2Sdk login and tutorial checks. On failure with reloginOnError the user is asked to retry.
    /// Confirming starts the same login again with the same arguments, and declining ends without
    /// calling the callback. Otherwise the callback gets false.
    /// </summary>
    public void BackendLogin(System.Action<bool> callback = null, bool reloginOnError = false)
    {
        Debug.Log("BackendLogin, infinite: " + reloginOnError);
        // Login to backend when facebook login done.
        Backend.Instance.Login(success =>
        {
            if (success)
            {
                OnBackendLogin();
                PopupController.Instance.Hide();
                LocalDataManager.Instance.SetSyncedOffline(true);
                AccountHelper.OnRealLogin = false;
                AccountHelper.OnAccountLogin = false;
                if (callback != null)
                {
                    callback(true);
                }
                MTPLogin();
                CheckPlayerTutorial();
            }
            else if (reloginOnError)
            {
                PopupController.Instance.ShowPlainText(
                    I2.Loc.ScriptLocalization.Get("LOGIN_FAILED"),
                    I2.Loc.ScriptLocalization.Get("LOGIN_FAILED_CONTENT"), ok =>
                    {
                        if (ok)
                        {
                            BackendLogin(callback, reloginOnError);
                        }
                    }, true, true);
            }
            else if (callback != null)
            {
                callback(false);
            }
        });
    }

    void MTPLogin()
    {
        // Chooses between the two numeric login types depending on whether the current login is
        // Facebook.
        var loginType = (int)(AccountHelper.CurrentLoginType == AccountHelper.LoginType.FACEBOOK ? 3 : 99);
        Tp2Sdk.Tp2UserLogin(loginType, 0, Profile.GetProfile().GetUserId(), Profile.GetProfile().GetUsername());
    }

    /// <summary>
    /// Step order matters. For a returning player the first block marks the tutorial complete,
    /// which then lets the last block mark the first training finished and reset firstRace to 0.
    /// skip_tutorial is set only for returning players whose first training was not yet finished.
    /// </summary>
    private void CheckPlayerTutorial()
    {
        if (!TutorialSceneController.IsTutorialCompleted && !Singleton<NetCacheDataManager>.Instance.isNewPlayer())
        {
            TutorialSceneController.IsTutorialCompleted = true;
        }

        if (!Singleton<NetCacheDataManager>.Instance.isNewPlayer() && !MenuTutorialController.Instance.IsFinishFirstTrain)
        {
            PlayerPrefs.SetInt("skip_tutorial", 1);
        }


        if (TutorialSceneController.IsTutorialCompleted)
        {
            MenuTutorialController.Instance.IsFinishFirstTrain = true;
            CloudPlayerPrefs.Instance.SetInt("firstRace", 0);
        }

    }

    /// <summary>
    /// Coroutine that waits one second before invoking func; it runs only when started with
    /// StartCoroutine.
    /// </summary>
    IEnumerator ReLogin(System.Action func)
    {
        yield return new WaitForSeconds(1f);
        func();
    }

    void Update()
    {
    }
}
