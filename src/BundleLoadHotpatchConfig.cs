/*
 * Fetches the hotpatch config from the server, applies its overrides and then picks the next
 * bundle state. Without network, or on a request or processing failure, it reports an event and
 * re-enters LoadHotpatchConfig to try again. On success it moves to LoadServerConfig when the
 * local and server bundle versions differ and to LoadBundleFiles when they match.
 */
using System.Collections;
using UnityEngine.Networking;

/// <summary>
/// 加载热补配置文件
/// </summary>
public class BundleLoadHotpatchConfig : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        if (U2NetStatus.IsNetAvailable)
        {
            StartCoroutine(OnLoadHotpatchConfig());
        }
        else
        {
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.HotUpdate, new object[] { 0, 3, 0 });
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("INTENET_REQUIRED"), delegate(bool ok)
            {
                // The retry waits 0.2 seconds after the popup is dismissed before re-entering this
                // same state.
                StartCoroutine(ChangeStateDelay(BundleState.LoadHotpatchConfig, 0.2f));
            }, true, true);
        }
    }

    IEnumerator OnLoadHotpatchConfig()
    {
        var www = UnityWebRequest.Get(BundleUtils.ServerHotpatchConfig);
        www.timeout = 20;

        yield return www.Send();

        if (!string.IsNullOrEmpty(www.error) || www.isError) //网络不通
        {
            OnLoadHotpatchConfigError();
        }
        else //连接成功
        {
            if (www.isDone)
            {
                // The try also covers applying the config and the state change inside
                // OnLoadHotpatchConfigSuccess, so any exception there takes the error path and
                // retries.
                try
                {
                    OnLoadHotpatchConfigSuccess(www.downloadHandler.text);
                }
                catch
                {
                    OnLoadHotpatchConfigError();
                }
            }
        }
    }

    private void OnLoadHotpatchConfigError()
    {
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.HotUpdate, new object[] { 0, 3, 0 });
        ChangeState(BundleState.LoadHotpatchConfig);
    }

    private void OnLoadHotpatchConfigSuccess(string jsonString)
    {
        var config = new HotpatchConfig();
        config.OnParse(jsonString);

        var hotpatchInfo = config.GetHotpatchInfoByApplicationVersion(UnityEngine.Application.version);
        if (hotpatchInfo == null)
        {
            // An entry matching the running application version wins; the server bundle version is
            // only the fallback lookup.
            hotpatchInfo = config.GetHotpatchInfoByBundleVersion(_owner.ServerBundleVersion);
        }

        SetGameOptions(hotpatchInfo);

        // This comparison runs after SetGameOptions, so a bundleVersion from the hotpatch entry,
        // not the earlier server value, decides whether bundles are refreshed.
        if (_owner.LocalBundleVersion != _owner.ServerBundleVersion)
        {
            U2.Debugger.LogFormatColor("red", "LocalBundleVersion = {0}", "ServerBundleVersion = {1}", _owner.LocalBundleVersion, _owner.ServerBundleVersion);
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.HotUpdate, new object[] { 0, 2, 0 });
            ChangeState(BundleState.LoadServerConfig);
        }
        else
        {
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.HotUpdate, new object[] { 0, 1, 0 });
            ChangeState(BundleState.LoadBundleFiles);
        }
    }

    private void SetGameOptions(HotpatchInfo hotpatchInfo)
    {
        if (hotpatchInfo == null)
        {
            UnityEngine.Debug.LogErrorFormat("Error Hotpatch Config. ApplicationVersion = {0}, ServerBundleVersion = {1}", UnityEngine.Application.version, _owner.ServerBundleVersion);
            return;
        }


        hotpatchInfo.Log();

        // Each field overrides its target only when non-empty; otherwise the current value stays.
        if (!string.IsNullOrEmpty(hotpatchInfo.bundleVersion))
        {
            _owner.ServerBundleVersion = hotpatchInfo.bundleVersion;
        }

        if (!string.IsNullOrEmpty(hotpatchInfo.multiplayerVersion))
        {
            Backend.Instance.OverrideMultiplayerVersion = hotpatchInfo.multiplayerVersion;
        }

        if (!string.IsNullOrEmpty(hotpatchInfo.serverUrl))
        {
            Backend.Instance.ServerUrl = hotpatchInfo.serverUrl;
        }
    }
}
