/*
 * Reads the local bundle config file, stores its bundle version and bundle config on the owner,
 * then moves to LoadHotpatchConfig. A missing file, or one that fails to parse, sends the flow to
 * Decompress so local bundles are unpacked again. A file that is still in use is retried in the
 * same state after 0.2 seconds.
 */
using System.IO;
using System.Text;
using SimpleJson;

/// <summary>
/// 加载本地bundle配置
/// </summary>
public class BundleLoadLocalConfig : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        if (!File.Exists(BundleUtils.LocalBundleConfigPath))
        {
            U2.Debugger.LogFormatColor("red", "加载本地bundle配置文件结束时间：{0}, 出现错误重新解压缩", System.DateTime.UtcNow.ToLongTimeString());
            ChangeState(BundleState.Decompress);
            return;
        }

        // Retrying while the file is in use avoids reading it before it is released.
        if (BundleUtils.IsFileInUse(BundleUtils.LocalBundleConfigPath))
        {
            U2.Debugger.LogFormatColor("red", "加载本地bundle配置文件结束时间：{0}， 配置文件占用中,重新请求.", System.DateTime.UtcNow.ToLongTimeString());
            StartCoroutine(ChangeStateDelay(BundleState.LoadLocalConfig, 0.2f));
            return;
        }

        var result = string.Empty;
        using (var sr = new StreamReader(BundleUtils.LocalBundleConfigPath, Encoding.UTF8))
        {
            result = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }

        bool success = false;
        try
        {
            // A missing version becomes an empty string; any exception from parsing or lookup
            // clears success and leads to Decompress.
            var jsonObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(result);
            _owner.LocalBundleVersion = jsonObject.GetString(BundleUtils.BundleVersion, string.Empty);
            _owner.LocalBundleConfigs = jsonObject.GetJson(BundleUtils.BundleConfig);
            U2.Debugger.LogFormatColor("red", "加载本地bundle配置文件 LocalBundleVersion = {0}", _owner.LocalBundleVersion);
            success = true;
        }
        catch (System.Exception ex)
        {
            U2.Debugger.LogFormatColor("red", "e = {0}", ex);
            success = false;
        }
        
        
        if (success)
        {
            ChangeState(BundleState.LoadHotpatchConfig);
        }
        else
        {
            U2.Debugger.LogFormatColor("red", "加载本地bundle配置文件结束时间：{0}, 出现错误重新解压缩", System.DateTime.UtcNow.ToLongTimeString());
            ChangeState(BundleState.Decompress);
        }
    }
}
