/*
 * Runs the splash screen. When the init scene finishes unloading, it plays the intro tween and
 * starts loading the main menu scene in the background. When the tween step completes, it starts
 * the bundle check, whose decompress, download and data-load events drive the progress bar and
 * labels. Two flags gate the rest: one is set when the bundle check ends and one when the main
 * menu scene has loaded, and they can arrive in either order. Only after both does Update start
 * showing the play button and login panels every frame, and the play button then either unloads
 * the splash scene or starts the training tutorial.
 */
using DG.Tweening;
using I2.Loc;
using U2;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class SplashMenuController : BaseMenuController
{
    /// <summary>
    /// Raised at the end of OnPlayButton on both the main menu and tutorial paths, but not when the
    /// tutorial car lookup fails and returns early.
    /// </summary>
    public static event System.Action OnPlayButtonPressed;
    /// <summary>
    /// Read in OnFinished once the bundle check ends; when true it triggers AccountHelper.InitLogin
    /// and is reset to false, so each time it is set causes one re-login.
    /// </summary>
    public static bool isKickOut { get; set; }

    public AudioListener audioListener;
    public DOTweenAnimation startTween;
    public Image gamelogo;
    public Text title;
    public Button playButton;
    public GameObject loadingText;
    public GameObject loginRoot;
    public GameObject logoutRoot;
    public GameObject midRoot;
    public Image socialImage_1;
    public Image socialImage_2;
    public GameObject socialText;
    public GameObject facebookButton;
    public GameObject socialButton;


    public GameObject loadingRoot;
    public Text loadTitle;
    public Slider loadSlider;
    public Text loadProgressText;
    public GameObject connectionRoot;
    public GameObject noticeRoot;

    /// <summary>
    /// Holds the first instance to run Awake; later instances do not replace it, and OnDestroy does
    /// not clear it.
    /// </summary>
    public static SplashMenuController Instance;

    /// <summary>
    /// Set by OnDownloadEnter and reused by OnDownloadProgress to turn a fraction back into a byte
    /// count; it keeps 0 or its previous value if OnDownloadEnter returned early.
    /// </summary>
    private long _totalDownloadSize;
    /// <summary>
    /// Both gates must be true before Update touches the play button or login panels, and OnEnable
    /// resets both.
    /// </summary>
    private bool _isBundleCheckFinished;
    private bool _isSceneMainMenuLoadFinished;
    /// <summary>
    /// Limits the CloudPlayerPrefs.Save in Update to once per component lifetime, since OnEnable
    /// does not reset it.
    /// </summary>
    private bool _isSaved;

    public void Awake()
    {
        Debug.Log("devlog : ***&&&%%% SplashMenuController Awake");
        if (Instance == null)
        {
            Instance = this;
        }

        // The tween's step completion, not the scene load, is what starts the bundle check in
        // OnAlphaComplete.
        startTween.onStepComplete.AddListener(OnAlphaComplete);

        // These events are static, so each handler added here is removed in OnDestroy; otherwise
        // the static delegates would keep calling into a destroyed controller. Subscribing in
        // Awake also keeps them live while the object is disabled.
        AsyncSceneManager.OnSceneUnLoadFinished += OnAsyncUnLoadFinished;
        AsyncSceneManager.OnSceneLoadFinished += OnAsyncLoadFinished;

        BundleManager.OnEnter += OnCheckEnter;                             // 进入检查
        BundleManager.OnDecompressEnter += OnDecompressEnter;              // 进入解压
        BundleManager.OnDecompressProgress += OnDecompressProgress;        // 解压进度
        BundleManager.OnDecompressFinished += OnDecompressFinished;        // 解压完成
        BundleManager.OnDownloadEnter += OnDownloadEnter;                  // 进入下载
        BundleManager.OnDownloadProgress += OnDownloadProgress;            // 下载进度
        BundleManager.OnDownloadFinished += OnDownloadFinished;            // 下载完成
        BundleManager.OnLoadDataEnter += OnLoadDataEnter;                  // 进入加载
        BundleManager.OnLoadDataProgress += OnLoadDataProgress;            // 加载进度
        BundleManager.OnLoadDataFinished += OnLoadDataFinished;            // 加载完成
        BundleManager.OnFinished += OnFinished;                            // 完成
    }

    private void OnDestroy()
    {
        startTween.onStepComplete.RemoveListener(OnAlphaComplete);

        AsyncSceneManager.OnSceneUnLoadFinished -= OnAsyncUnLoadFinished;
        AsyncSceneManager.OnSceneLoadFinished -= OnAsyncLoadFinished;

        BundleManager.OnEnter -= OnCheckEnter;
        BundleManager.OnDecompressEnter -= OnDecompressEnter;
        BundleManager.OnDecompressProgress -= OnDecompressProgress;
        BundleManager.OnDecompressFinished -= OnDecompressFinished;
        BundleManager.OnDownloadEnter -= OnDownloadEnter;
        BundleManager.OnDownloadProgress -= OnDownloadProgress;
        BundleManager.OnDownloadFinished -= OnDownloadFinished;
        BundleManager.OnLoadDataEnter -= OnLoadDataEnter;
        BundleManager.OnLoadDataProgress -= OnLoadDataProgress;
        BundleManager.OnLoadDataFinished -= OnLoadDataFinished;
        BundleManager.OnFinished -= OnFinished;
    }

    void OnEnable()
    {
        Crasheye.AddExtraData("splash", "ok");
        Singleton<SocialPlayer>.Instance.ActState = 6000;
        // Clearing both gates makes a re-enabled splash wait for a fresh bundle check and scene
        // load before Update shows the play button again.
        _isBundleCheckFinished = false;
        _isSceneMainMenuLoadFinished = false;

        playButton.gameObject.SetActive(false);
        loginRoot.SetActive(false);

        loadingRoot.SetActive(false);
        connectionRoot.SetActive(false);
        startTween.gameObject.SetActive(true);
        noticeRoot.SetActive(false);
    }

    private void OnAsyncUnLoadFinished(string scene)
    {
        // Only the init scene's unload starts the intro, and the main menu scene then loads in
        // parallel with the tween and the later bundle check.
        if (scene == Singleton.initScene)
        {
            Debugger.LogFormatColor("green", "进入闪屏动画,加载mainmenu场景");
            startTween.DOPlay();
            AsyncSceneManager.Instance.AsyncLoad(Singleton.mainmenuScene, AsyncSceneManager.ActionType.LOAD);
        }
    }

    void OnAlphaComplete()
    {
        Debugger.LogFormatColor("green", "进入资源更新");
        startTween.gameObject.SetActive(false);
        connectionRoot.SetActive(true);
        // connectionRoot stays visible until OnCheckEnter swaps it for the loading panel.
        BundleManager.Instance.OnCheck();
    }

    private void OnCheckEnter()
    {
        connectionRoot.SetActive(false);
        loadingRoot.SetActive(true);
        // Each later stage resets or overwrites the bar, title and label this sets up, so they
        // only ever show the current stage.
        loadTitle.text = ScriptLocalization.Get("RESOURCE_CHECKING");
        loadSlider.gameObject.SetActive(true);
        loadSlider.value = 0f;
        loadProgressText.text = string.Empty;
    }

    // 进入解压
    private void OnDecompressEnter()
    {
        loadSlider.value = 0f;
        loadTitle.text = ScriptLocalization.Get("RESOURCE_UNZIP");
        loadProgressText.text = string.Empty;
    }

    // 解压进度
    private void OnDecompressProgress(float percent)
    {
        loadSlider.value = percent;
        // The fraction is rounded to two decimals before scaling, so 0.25 is shown as 25%.
        loadProgressText.text = string.Format("{0}%", System.Math.Round(percent, 2) * 100d);
    }

    // 解压完成
    private void OnDecompressFinished()
    {
        // Forces the bar and label to full whatever the last reported progress was.
        loadSlider.value = 1f;
        loadProgressText.text = string.Format("{0}%", 100);
    }

    // 进入下载
    private void OnDownloadEnter(long haveDownloadSize, long totalDownLoadSize)
    {
        // With no bytes to fetch, the title, slider and stored total are left as they were, so
        // OnDownloadProgress would report against the old or zero total.
        if (totalDownLoadSize <= 0L)
        {
            return;
        }
        _totalDownloadSize = totalDownLoadSize;
        // The float cast avoids integer division, which would give 0 until the download completes.
        // For example, 25 of 100 bytes gives 0.25, and the label then shows the size of (long)(100
        // * 0.25) = 25 over the size of 100.
        float percent = haveDownloadSize / (float)totalDownLoadSize;
        loadSlider.value = percent;
        loadTitle.text = ScriptLocalization.Get("RESOURCE_DOWNLOADING");
        loadProgressText.text = string.Format("{0}<color=#6d8293>/{1}</color>", BundleUtils.GetStringSize((long)(_totalDownloadSize * percent)), BundleUtils.GetStringSize(_totalDownloadSize));
    }

    // 下载进度
    private void OnDownloadProgress(float percent)
    {
        loadSlider.value = percent;
        // The downloaded amount is rebuilt from the fraction and the stored total rather than
        // passed in, so the cast to long truncates it.
        loadProgressText.text = string.Format("{0}<color=#6d8293>/{1}</color>", BundleUtils.GetStringSize((long)(_totalDownloadSize * percent)), BundleUtils.GetStringSize(_totalDownloadSize));
    }

    // 下载完成
    private void OnDownloadFinished()
    {
        // Only the title changes here; the bar keeps its last value until OnLoadDataEnter resets
        // it to 0.
        loadTitle.text = ScriptLocalization.Get("RESOURCE_DOWNLOAD_SUCCESS");
    }

    // 进入加载
    private void OnLoadDataEnter()
    {
        loadSlider.value = 0f;
        loadTitle.text = ScriptLocalization.Get("RESOURCE_LOADING");
        loadProgressText.text = string.Empty;
    }

    // 加载进度
    private void OnLoadDataProgress(float percent)
    {
        loadSlider.value = percent;
        loadProgressText.text = string.Format("{0}%", System.Math.Round(percent, 2) * 100d);
    }

    // 加载完成
    private void OnLoadDataFinished()
    {
        // connectionRoot comes back until Update hides it, which happens only on the logged-in
        // path once both gates are set.
        loadingRoot.SetActive(false);
        connectionRoot.SetActive(true);
    }

    // 资源更新完成
    private void OnFinished()
    {
        // Sets the first gate Update checks; the main menu scene may still be loading at this
        // point.
        _isBundleCheckFinished = true;
        noticeRoot.SetActive(true);
        Debug.Log("devlog : isKickOut is " + isKickOut);
        if (isKickOut)
        {
            AccountHelper.InitLogin();
            isKickOut = false;
        }
    }

    // 加载mainmenu完成
    private void OnAsyncLoadFinished(string scene)
    {
        if (scene == Singleton.mainmenuScene)
        {
            audioListener.enabled = false;
            // Second gate for Update; it can be set before or after OnFinished.
            _isSceneMainMenuLoadFinished = true;
        }
    }

    public override void OnBackButton()
    {
        PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("EXIT_SKIDSTORM"), ScriptLocalization.Get("CONFIRM_EXIT"), (ok) =>
        {
            if (ok)
            {
                Crasheye.AddExtraData("exit", "ok");
                Debug.Log("ok button");
                // The save is skipped when no CloudPlayerPrefs instance exists, and the
                // application is killed either way.
                if (CloudPlayerPrefs.Instance)
                {
                    CloudPlayerPrefs.Instance.Save();
                }
                ApplicationUtils.KillApplication();
            }
            else
                Debug.Log("cancel button");
        }, true);
    }

    public override void Update()
    {
        base.Update();

        // Both gates are checked on every frame, so nothing below runs until the bundle check and
        // the main menu load have both finished.
        if (!_isBundleCheckFinished) return;
        if (!_isSceneMainMenuLoadFinished) return;

        // Once the else branch writes hasLoggedIn = 1, HasNotLoggedIn stays false for that prefs
        // store, so the play button stays visible on later frames and launches.
        if (HasNotLoggedIn())
        {
            playButton.gameObject.SetActive(false);
        }
        else
        {
            // The flag is written on every frame along this path but saved only on the first pass.
            CloudPlayerPrefs.Instance.SetInt("hasLoggedIn", 1);
            if (!_isSaved)
            {
                _isSaved = true;
                CloudPlayerPrefs.Instance.Save();
            }
            connectionRoot.SetActive(false);
            playButton.gameObject.SetActive(true);
        }
        // Any login type other than GUEST counts as logged in for SetLoggedIn.
        SetLoggedIn(!(AccountHelper.CurrentLoginType == AccountHelper.LoginType.GUEST));
    }

    public static bool HasNotLoggedIn()
    {
        // True only when the backend reports no login, a CloudPlayerPrefs instance exists, and its
        // hasLoggedIn flag is 0 (also the value when unset); a missing prefs instance makes it
        // false.
        bool localFlag = !Backend.HasLoggedIn && null != CloudPlayerPrefs.Instance && 0 == CloudPlayerPrefs.Instance.GetInt("hasLoggedIn", 0);
        return localFlag;
    }

    bool IsLoggingIn = false;

    public void OnPlayButton()
    {
        if (AccountHelper.IsLoggingIn)
        {
            return;
        }

        // A returning player who never finished the tutorial is marked complete here, so the
        // tutorial is skipped.
        if (TutorialSceneController.IsTutorialCompleted == false && !Singleton<NetCacheDataManager>.Instance.isNewPlayer())
        {
            TutorialSceneController.IsTutorialCompleted = true;
        }

        // Records skip_tutorial for a returning player whose first training is unfinished, in
        // local PlayerPrefs rather than CloudPlayerPrefs.
        if (!Singleton<NetCacheDataManager>.Instance.isNewPlayer() && (MenuTutorialController.Instance.IsFinishFirstTrain == false))
            PlayerPrefs.SetInt("skip_tutorial", 1);

        // Because of the step above, a player who is not new always takes this branch; only a new
        // player with the tutorial unfinished goes to training.
        if (TutorialSceneController.IsTutorialCompleted)
        {
            MenuTutorialController.Instance.IsFinishFirstTrain = true;
            CloudPlayerPrefs.Instance.SetInt("firstRace", 0);
            LoadMainMenu();
        }
        else
        {
            ShowLoading( );
            const string collectionId = "2.Datsun";
            var theCar = CarManager.Instance.GetCarByName(collectionId);
            // Returning here leaves the loading text shown and skips both the scene transition and
            // the OnPlayButtonPressed event.
            if (null == theCar)
            {
                Debugger.LogFormatColor("red", "error car in Tutorial");
                return;
            }
            theCar.SetSkin(theCar.GetSkinId("datsun"));

            // firstRace is 1 on the tutorial path and 0 on the main menu path.
            CloudPlayerPrefs.Instance.SetInt("firstRace", 1);
            // GameManager.Tutorial runs only after the transition-in completes.
            VallaNex.SceneTransitionController.Instance.SceneTransitionIn(() =>
            {
                GameManager.Tutorial("training");
            });
        }

        if (OnPlayButtonPressed != null)
            OnPlayButtonPressed();
    }

    public void ShowLoading()
    {
        contentWindow.SetActive (false);
        loadingText.SetActive (true);
    }

    public void LoadMainMenu()
    {
        // Load Main Menu Scene
        AsyncSceneManager.Instance.AsyncLoad(Singleton.splashScene, AsyncSceneManager.ActionType.UNLOAD);
        // Unloading the splash scene is what leaves the main menu in view, since that scene was
        // already loaded in the background after the init scene unloaded; the two static flags are
        // raised for MenuStateController.
        MenuStateController.Initialize = true;
        MenuStateController.initMainMenu = true;
    }

    #region Login
    private void OnLoginButton(AccountHelper.LoginType type)
    {
        if (!AccountHelper.CanLogin()) return;
        if (this.gameObject == null) return;
        if (logoutRoot.gameObject == null) return;

        // OnRealLogin stays true only until the LoginAndBind callback runs, whether or not the
        // login succeeded.
        AccountHelper.OnRealLogin = true;

        AccountHelper.LoginAndBind(type, (ok) =>
        {
            AccountHelper.OnRealLogin = false;
            {
                if (ok)
                {
                    // On success, this calls OnFacebookLogin on the logout panel's
                    // SplashLogoutHelper if both exist; a missing root or helper is skipped
                    // without error.
                    if (this.logoutRoot != null)
                    {
                        SplashLogoutHelper helper = this.logoutRoot.GetComponent<SplashLogoutHelper>();
                        if (helper != null)
                        {
                            helper.OnFacebookLogin();
                        }
                    }
                }
                else
                {
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("OFFLINE_LOGIN"), ScriptLocalization.Get("OFFLINE_LOGIN_CONTENT"));
                }
            }
        }, true);

    }

    public void OnFacebookButton()
    {
        OnLoginButton(AccountHelper.LoginType.FACEBOOK);
    }

    public void OnGoogleButton()
    {
        // The Google button maps to the SOCIAL login type, which SetLoggedIn pairs with
        // OnGoogleLogin.
        OnLoginButton(AccountHelper.LoginType.SOCIAL);
    }

    public void SetLoggedIn(bool logged)
    {
        // When logged in, midRoot and logoutRoot show. A guest who never logged in sees only
        // midRoot. A guest with hasLoggedIn = 1 or a backend login sees only loginRoot.
        midRoot.SetActive(logged || HasNotLoggedIn());
        loginRoot.SetActive(!logged && !HasNotLoggedIn());
        if (logged)
        {
            AccountHelper.LoginType type = AccountHelper.CurrentLoginType;
            if ( type == AccountHelper.LoginType.FACEBOOK)
			{
				logoutRoot.GetComponent<SplashLogoutHelper>().OnFacebookLogin();
			}
			else if ( type == AccountHelper.LoginType.SOCIAL)
			{
				logoutRoot.GetComponent<SplashLogoutHelper>().OnGoogleLogin();
			}
        }
        logoutRoot.SetActive(logged);
    }

    public void OnLogoutButton()
    {
        if (AccountHelper.CanLoginOut() == false)
        {
            return;
        }

        // The wait popup opens before LogoutNew. A successful logout falls back to a guest login
        // with no callback, and a failure shows the offline message.
        PopupController.Instance.ShowWaitForServer(ScriptLocalization.Get("LOGOUT"), ScriptLocalization.Get("ASYNC_DATA"));
        AccountHelper.LogoutNew((suc) =>
        {
            if (suc)
            {
                AccountHelper.LoginGuset(null);
            }
            else
            {
                PopupController.Instance.ShowPlainText(ScriptLocalization.Get("OFFLINE_LOGOUT"), ScriptLocalization.Get("OFFLINE_LOGOUT_CONTENT"));
                Debug.Log("SplashMenuController OnLogoutButton");
            }
        });
    }
    #endregion
}
