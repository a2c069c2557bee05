/*
 * Compares the local and server bundle configs. Local entries with no server entry are recorded by
 * bundle name and local path for deletion. Server entries that are new, or whose md5 differs, are
 * queued with the download controller, which adds up totalDownLoadSize. The next state is
 * DeleteUselessFiles if anything is to be deleted, then CheckNetWork if anything is to be
 * downloaded, and otherwise BundlesComplete.
 */
using System.Collections.Generic;
using U2;
using SimpleJson;

public class BundleCompareBundleConfig : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        OnCompareBundleConfigs();
    }

    private void OnCompareBundleConfigs()
    {
        Debugger.LogFormatColor("green", "服务器配置表长度：{0}", _owner.ServerBundleConfigs.Count);
        Debugger.LogFormatColor("green", "客户端配置表长度：{0}", _owner.LocalBundleConfigs.Count);
        Debugger.LogFormatColor("red", "服务器数据与本地数据对比开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());

        // The counters and the delete list are reset here, so nothing from an earlier comparison
        // carries over.
        _owner.haveDownloadSize = 0L;
        _owner.totalDownLoadSize = 0L;
        _owner.DeleteBundleConfigs = new Dictionary<string, string>();

        foreach (string key in _owner.LocalBundleConfigs.Keys)
        {
            if (_owner.ServerBundleConfigs.ContainsKey(key))
            {
                continue;
            }

            // Entries that are null or have no bundle name are skipped, and their files stay on
            // disk.
            JsonObject localJsonObject = (JsonObject)_owner.LocalBundleConfigs[key];
            if (localJsonObject == null)
            {
                continue;
            }

            // The delete list is keyed by bundle name, so two local entries with the same name
            // make Dictionary.Add throw.
            string localBundleName = localJsonObject.GetString(BundleUtils.BundleName, string.Empty);
            if (string.IsNullOrEmpty(localBundleName))
            {
                continue;
            }

            //将废弃的文件记录下来，待托管给后续删除文件的协程做处理.
            _owner.DeleteBundleConfigs.Add(localBundleName, BundleUtils.GetLocalFilePath(localBundleName));
        }

        foreach (string key in _owner.ServerBundleConfigs.Keys)
        {
            JsonObject serverJsonObject = (JsonObject)_owner.ServerBundleConfigs[key];

            object key2 = null;
            // A bundle is skipped only if it exists locally with an equal md5 string; server "a"
            // against local "b" queues it, and two empty md5 values count as equal.
            if (_owner.LocalBundleConfigs.TryGetValue(key, out key2))
            {
                JsonObject localJsonObject = (JsonObject)key2;

                string serverBundleMd5 = serverJsonObject.GetString(BundleUtils.BundleMd5, string.Empty);
                string localBundleMd5 = localJsonObject.GetString(BundleUtils.BundleMd5, string.Empty);

                if (serverBundleMd5 == localBundleMd5)
                {
                    continue;
                }
            }

            // totalDownLoadSize is passed by ref, so the controller adds each queued file's size
            // to it.
            _owner.DownLoadController.AddDownLoadFile(serverJsonObject, _owner.ServerBundleVersion, ref _owner.totalDownLoadSize);
        }

        Debugger.LogFormatColor("green", "更新文件长度：{0}", _owner.DownLoadController.DownLoadCount);
        Debugger.LogFormatColor("red", "删除文件长度：{0}", _owner.DeleteBundleConfigs.Count);
        Debugger.LogFormatColor("red", "服务器数据与本地数据对比结束时间：{0}", System.DateTime.UtcNow.ToLongTimeString());

        // After deletion, DeleteUselessFiles itself chooses CheckNetWork or BundlesComplete from
        // DownLoadCount.
        if (_owner.DeleteBundleConfigs.Count > 0)
        {
            ChangeState(BundleState.DeleteUselessFiles);
        }
        else if (_owner.DownLoadController.DownLoadCount > 0)
        {
            ChangeState(BundleState.CheckNetWork);
        }
        else
        {
            ChangeState(BundleState.BundlesComplete);
        }
    }
}
