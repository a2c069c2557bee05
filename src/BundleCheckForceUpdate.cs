/*
 * Asks the hotfix server whether this app version must be updated. It posts the app version and
 * platform id as JSON, then reads the reply. An old version gets a prompt to update from the
 * store. Otherwise, or when the user skips, the server's bundle version is stored and the flow
 * moves on: to Decompress on the first check after a new version launches, or else to
 * LoadLocalConfig. Failures and a missing network come back to CheckForceUpdate.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJson;
using U2;
using I2.Loc;

public class BundleCheckForceUpdate : BundleBehaviorsBase
{
    /// <summary>
    /// Set true in Start and cleared the first time a server version is read, so the Decompress
    /// branch is taken at most once for each component.
    /// </summary>
    bool _isFristCheck = false;
    public void Start()
    {
        _isFristCheck = true;
    }

    public override void BundleBehaviorsRun()
    {
        // With no network, any button on the popup re-enters CheckForceUpdate after 0.2 seconds,
        // so this repeats until the network is back.
        if (U2NetStatus.IsNetAvailable)
            StartCoroutine(OnCheckForceUpdate());
        else
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("INTENET_REQUIRED"),
            delegate (bool ok)
            {
                StartCoroutine(ChangeStateDelay(BundleState.CheckForceUpdate, 0.2f));
            }, true, true);
    }

    private IEnumerator OnCheckForceUpdate()
    {
        Debugger.LogFormatColor("red", "检测服是否有强制更新开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());

        JsonObject json = new JsonObject();
        // Both version fields carry Application.version.
        json.Add("version", Application.version);
        json.Add("realversion", Application.version);
        json.Add("platform", BundleUtils.PlatformId);
        byte[] postData = Encoding.UTF8.GetBytes(json.ToString());
        UnityWebRequest www = new UnityWebRequest(BundleUtils.HotfixURL);
        www.method = "POST";
        www.uploadHandler = new UploadHandlerRaw(postData);
        www.downloadHandler = new DownloadHandlerBuffer();
        // The request gives up after 20 seconds.
        www.timeout = 20;

        yield return www.Send();

        Debugger.LogFormatColor("red", "OnCheckForceUpdate server response = {0}", www.downloadHandler.text);

        // Transport errors, a status other than "ok" and parse exceptions all end in
        // OnCheckForceUpdateError.
        if (!string.IsNullOrEmpty(www.error) || www.isError)
        {
            OnCheckForceUpdateError();
        }
        else if (www.isDone)
        {
            try
            {
                JsonObject jsonObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(www.downloadHandler.text);
                string status = jsonObject.GetString("status", string.Empty);

                if (status != "ok")
                {
                    OnCheckForceUpdateError();
                }
                else
                {
                    // True means a prompt is open, and its callback continues the flow.
                    if (!OnCheckForceUpdateSuccess(jsonObject)) 
                    {
                        GetServerBundleVersion(jsonObject);
                    }
                        

                }
            }
            catch
            {
                // This also catches exceptions thrown by OnCheckForceUpdateSuccess and
                // GetServerBundleVersion, because they run inside the try block.
                OnCheckForceUpdateError();
            }
        }
    }

    private void OnCheckForceUpdateError()
    {
        Debugger.LogFormatColor("red", "检测是否强制更新失败.");

        // Re-entering the state runs the whole check again.
        ChangeState(BundleState.CheckForceUpdate);
    }

    private bool OnCheckForceUpdateSuccess(JsonObject jsonObject)
    {
        bool isOldVersion = jsonObject.GetBool("isOldVersion", false);

        if (isOldVersion == true)
        {
            bool forceUpdate = jsonObject.GetBool("forceUpdate", false);
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("NEW_VERSION_AVAILABLE"), ScriptLocalization.Get("PLEASE_UPDATE"),
            delegate (bool ok)
            {
                // OK only opens the store and leaves the state unchanged; the other button goes on
                // with the server's bundle version.
                if (ok)
                    Application.OpenURL(LoginCheck.GetMarketURL());
                else
                    GetServerBundleVersion(jsonObject);
            }, true, true);

            // The OK button is relabelled once the popup is open; a forced update hides the cancel
            // option and keeps the popup open.
            PopupController.Instance.SetOkButton(ScriptLocalization.Get("UPDATE"),false,null);

            if (forceUpdate)
                PopupController.ForceKeepOpen = true;
            else
                PopupController.Instance.SetCancelButton(ScriptLocalization.Get("SKIP"));

            return true;
        }

        return false;
    }
    
    private void GetServerBundleVersion(JsonObject jsonObject)
    {
        // A reply with no version stores an empty string.
        _owner.ServerBundleVersion = jsonObject.GetString("version", string.Empty);
        Debugger.LogFormatColor("red", "服务器最新资源版本号:{0}", _owner.ServerBundleVersion);
        if (Utils.IsLaunchNewVersion && _isFristCheck)
        {
            _isFristCheck = false;
            // Asks for 100 as the free-space amount and checks with no delay.
            StartCoroutine(ChangeStateCheckMemery(BundleState.Decompress, 100f, 0));
        }
        else
        {
            ChangeState(BundleState.LoadLocalConfig);
        }
    }
}
