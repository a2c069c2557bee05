/*
 * Downloads the bundle config list for the current server bundle version, stores it on the owner,
 * then moves to CompareBundleConfig. Without network, a popup waits for the player and then
 * retries after 0.2 seconds. A failed request or a parse error re-enters LoadServerConfig at once
 * to fetch again.
 */
using System.IO;
using System.Collections;
using UnityEngine.Networking;
using SimpleJson;

/// <summary>
/// 下载bundle配置
/// </summary>
public class BundleLoadServerConfig : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        if (U2NetStatus.IsNetAvailable)
        {
            StartCoroutine(OnLoadServerBundleConfigs());
        }
        else
        {
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("INTENET_REQUIRED"), delegate(bool ok)
            {
                StartCoroutine(ChangeStateDelay(BundleState.LoadServerConfig, 0.2f));
            }, true, true);
        }
    }


    private IEnumerator OnLoadServerBundleConfigs()
    {
        U2.Debugger.LogFormatColor("red", "拉去服务器配置开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
        // ServerBundleVersion may already have been replaced from the hotpatch config, so this URL
        // follows the overridden version.
        var www = UnityWebRequest.Get(BundleUtils.GetDownLoadFileURL(_owner.ServerBundleVersion, BundleUtils.BundleConfigTxt));
        www.timeout = 20;

        yield return www.Send();

        if (!string.IsNullOrEmpty(www.error) || www.isError) //网络不通
        {
            ChangeState(BundleState.LoadServerConfig);
        }
        else //连接成功
        {
            if (www.isDone)
            {
                var jsonResult = string.Empty;
                // The body is decoded through a StreamReader, which detects a byte-order mark and
                // otherwise reads UTF-8.
                using (var ms = new MemoryStream(www.downloadHandler.data))
                {
                    using (var sr = new StreamReader(ms))
                    {
                        jsonResult = sr.ReadToEnd();
                        ms.Close();
                        ms.Dispose();
                        sr.Close();
                        sr.Dispose();
                    }
                }

                // The state change is inside the try, so an exception from it also leads to a
                // retry.
                try
                {
                    U2.Debugger.LogFormatColor("red", "拉去服务器配置结束时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
                    var jsonObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(jsonResult);
                    _owner.ServerBundleConfigs = jsonObject.GetJson(BundleUtils.BundleConfig);
                    ChangeState(BundleState.CompareBundleConfig);
                }
                catch
                {
                    U2.Debugger.LogFormatColor("red", "拉去服务器配置错误：{0}", System.DateTime.UtcNow.ToLongTimeString());
                    ChangeState(BundleState.LoadServerConfig);
                }
            }
        }
    }
}
