// Receiver of the native login/share bridge; sends the friend-invite share through EvriRixUtils on Android.
using UnityEngine;

public class EvriRixLoginReceive
{
    public static EvriRixLoginReceive Instance = new EvriRixLoginReceive();

    public void OnSendShareMessage(string title, string message)
    {
        Debug.Log("EvriRixLoginReceive.OnSendShareMessage: " + title + " " + message);
#if UNITY_ANDROID
        // The share sheet lives in the Android plugin; other builds have nothing to send to.
        EvriRixUtils.Initialize();
        EvriRixUtils.Instance.ShareWebPageUrlToFacebookMessenger(0, string.Empty, title, message, string.Empty);
#endif
    }
}
