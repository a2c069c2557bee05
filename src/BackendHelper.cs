/*
 * Wraps a backend callback with an optional loading popup. Create builds a fresh helper, shows the
 * popup for the chosen settings and returns the helper's HandleBackendResponse as the response
 * delegate. Each request gets its own instance, so the callbacks and the cancel flag belong to
 * that one request. Cancelling the popup sets a flag, and the response is then ignored when it
 * arrives.
 */
using UnityEngine;
using System;
using I2.Loc;
using SimpleJson;

public class BackendHelper
{
    public enum PopupSettings
    {
        NO_POPUP,
        LOADING,
        LOADING_WITH_CANCEL,
    }

    private Action<JsonObject> onComplete;
    private Action<JsonObject> onError;
    /// <summary>
    /// Set only by the popup callback when it closes without OK; never reset on an instance.
    /// </summary>
    private bool cancelled;

    public const string DefaultHeader = "LOADING";
    public const string DefaultContent = "WAITING_FOR_SERVER";

    public void LoadingPopup (PopupSettings settings, Action<JsonObject> onComplete, Action<JsonObject> onError, string header = DefaultHeader, string content = DefaultContent)
    {
		this.onComplete = onComplete;
		this.onError = onError;

		// With NO_POPUP the callbacks are stored and nothing is shown.
		if (settings == PopupSettings.LOADING || settings == PopupSettings.LOADING_WITH_CANCEL) {
			PopupController.Instance.ShowWaitForServer (ScriptLocalization.Get (header), ScriptLocalization.Get (content), (bool okButton) => {
				if (!okButton) {
					cancelled = true;
					Debug.LogError ("Cancel");
				}
			});
			if (settings == PopupSettings.LOADING_WITH_CANCEL) {
				PopupController.Instance.SetCancelButton (ScriptLocalization.Get ("CANCEL"));
			}
		}
    }

    public void HandleBackendResponse(Backend.JsonResponse response)
    {
        Debug.Log("handle backend response");
        // After a cancel neither callback runs and Hide is not called.
        if (!cancelled)
        {
            if (!response.success)
            {               
                // Without onError, failures fall back to logging and a generic popup.
                if (onError != null)
			        onError(response.json);
					else {
					    Debug.LogError("Server error");
                        Debug.LogError(response.json.ToString());
                        PopupController.Instance.ShowPlainText("Server error", "An error happened while contacting server", null, true, true);                    
					}
            }
            else
            {
                // Hide is called even when settings was NO_POPUP, and it runs before onComplete.
                PopupController.Instance.Hide();
	            onComplete(response.json);
            }
        }
        else
        {
            Debug.LogError("BackendHelper cancelled when received response. Do nothing.");
        }

    }

    /// <summary>
    /// Here onError is the last optional argument, unlike its place in LoadingPopup.
    /// </summary>
    public static Action<Backend.JsonResponse> Create (PopupSettings settings, Action<JsonObject> onComplete, string header = DefaultHeader, string content = DefaultContent, Action<JsonObject> onError = null)
    {
        BackendHelper helper = new BackendHelper();
        helper.LoadingPopup(settings, onComplete, onError, header, content);

        // The returned delegate is bound to this helper, so it keeps the helper's state reachable
        // until the response is handled.
        Action<Backend.JsonResponse> responseAction = helper.HandleBackendResponse;

        return responseAction;
    }
}
