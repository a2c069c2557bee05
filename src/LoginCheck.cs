/*
 * Polls backend state every frame and opens at most one popup at a time from this component. It
 * shows an update prompt when the client is an old version, and a retry prompt when login failed
 * on the splash screen. The active flag blocks new popups until the open one closes or the scene
 * changes; after that, Update tests the conditions again.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginCheck : MonoBehaviour
{
    /// <summary>
    /// True while a popup from this component is open; cleared by the popup callback or by a scene
    /// change.
    /// </summary>
    bool active;
    /// <summary>
    /// Limits the update prompt to once per component lifetime, even if it is skipped.
    /// </summary>
    bool oldVersionShown;

    #region Common
    public static string GetMarketURL()
    {
        string marketURL = "market://details?id=" + Application.bundleIdentifier;
        return marketURL;
    }
    #endregion // Common

    void Awake()
    {
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }

    void Update()
    {
        if (!active)
        {
            if (Backend.IsOldVersion && !oldVersionShown)
            {
                oldVersionShown = true;
                active = true;
                PopupController.Instance.ShowPlainText(
                    ScriptLocalization.Get("NEW_VERSION_AVAILABLE"),
                    ScriptLocalization.Get("PLEASE_UPDATE"),
                    (bool ok) =>
                    {
                        active = false;
                        if (ok)
                        {
                            Application.OpenURL(GetMarketURL());
                            return;
                        }
                    },
                    true, true);
                PopupController.Instance.SetOkButton(ScriptLocalization.Get("UPDATE"), false);
                // A forced update keeps the popup open and adds no Skip button. Otherwise, Skip
                // closes the popup and the callback clears active.
                if (Backend.ForceUpdate)
                {
                    PopupController.ForceKeepOpen = true;
                }
                else
                {
                    PopupController.Instance.SetCancelButton(ScriptLocalization.Get("SKIP"));
                }
                return;
            }
            if (Backend.LoginFailed && Utils.IsSplashScreen())
            {
                if (SplashMenuController.HasNotLoggedIn())
                {
                    active = true;
                    PopupController.Instance.ShowPlainText(
                        ScriptLocalization.Get("LOGIN_FAILED"),
                        ScriptLocalization.Get("LOGIN_FAILED_CONTENT"),
                        (bool ok) =>
                        {
                            // Answering OK only clears active, so the same popup reappears on the
                            // next frame while login is still failed on the splash screen. The
                            // other answer kills the application.
                            active = false;
                            if (!ok)
                            {
                                ApplicationUtils.KillApplication();
                                return;
                            }
                        },
                        true, true);
                    PopupController.Instance.SetOkButton(ScriptLocalization.Get("TRY_AGAIN"), false);
                    return;
                }
            }
        }
    }

    void ShowMessage(string header, string msg, Action<bool> callback = null)
    {
        active = true;
        PopupController.Instance.ShowPlainText(header, msg, callback, true, true);
        PopupController.ForceKeepOpen = true;
    }

    public void OnInjection()
    {
    }

    void ReportCheating()
    {
        Backend.Instance.CheatingDetected(delegate (Backend.JsonResponse res)
        {
            if (!res.success)
            {
                Debug.LogError("Could not report cheater... We will find you!");
                // Retries the report by method name after one second and repeats until the backend
                // reports success.
                Invoke("ReportCheating", 1f);
            }
            return;
        });
    }

    void OnSceneChanged(Scene arg0, Scene arg1)
    {
        active = false;
    }
}
