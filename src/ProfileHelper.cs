/*
 * Tracks whether the local profile differs from the server copy and uploads it when it does.
 * SetObject writes a value into the profile and raises a persisted dirty flag and OnProfileChanged
 * only when the value actually changes. Upload sends the whole profile root and clears the flag on
 * success.
 */
using System;
using SimpleJson;
using UnityEngine;

public static class ProfileHelper
{
    /// <summary>
    /// Called when a profile value has changed.
    /// </summary>
    public static event System.Action OnProfileChanged;

    /// <summary>
    /// Stored in CloudPlayerPrefs as 1 or 0, so a pending change survives restarts.
    /// </summary>
    public static bool HasChanged
    {
        get
        {
            return CloudPlayerPrefs.Instance.GetInt("profileHasChanged", 0) > 0;
        }
        set
        {
            CloudPlayerPrefs.Instance.SetInt("profileHasChanged", value ? 1 : 0);
        }
    }

    /// <summary>
    /// When the flag is clear, it does nothing and calls neither callback. onComplete runs only if
    /// the flag is still set when the reply arrives, and a failure leaves the flag set for the next
    /// attempt.
    /// </summary>
    public static void Upload(Action<Backend.JsonResponse> onComplete = null, System.Action onFailure = null)
    {
        if (HasChanged)
        {
            Debug.Log("Uploading profile because it has changed");
            Backend.Instance.UpdateProfile(Profile.GetProfile().root, (ok, json) =>
            {
                Debug.Log("Upload profile: " + ok);
                if (ok && HasChanged)
                {
                    HasChanged = false;
                    if (onComplete != null)
                        onComplete(json);
                }
                else if (!ok && onFailure != null)
                {
                    onFailure();
                }
            });
        }
        else
        {
            Debug.Log("Not udpating profile because it has not changed");
        }
    }

    /// <summary>
    /// isRootObject picks the root object instead of the nested profile. Equality uses the value's
    /// Equals, so for reference types without an override, a new but identical object still counts
    /// as a change.
    /// </summary>
    public static void SetObject(string key, object obj, bool isRootObject = false)
    {
        Profile p = Profile.GetProfile();
        var info = isRootObject ? p.root : p.profile;
        if (info.ContainsKey(key))
        {
            var value = info[key];
            if (value == null && obj == null)
            {
                return;
            }
            else if (value != null && value.Equals(obj))
            {
                return;
            }
        }
        HasChanged = true;
        info[key] = obj;
        if (OnProfileChanged != null)
            OnProfileChanged();
    }
}
