/*
 * Runs the download loop. On first entry it marks the download as started, reports the sizes and
 * raises the connection limit. Each frame it calls OnCheckDownLoad while downloads remain, space
 * is sufficient and the network is allowed. The reason the loop ends decides the next step:
 * finished goes to BundlesComplete, low space shows a popup that ends the app, and a lost network
 * goes back to CheckNetWork.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Net;
using U2;

public class BundleDownloadFiles : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        StartCoroutine(OnDownloadBundleFiles());
    }

    /// <summary>
    /// Wi-Fi is always allowed; mobile data is allowed only if the user accepted it in
    /// CheckNetWork.
    /// </summary>
    private bool IsNetWorkAvailable
    {
        get
        {
            if (U2NetStatus.IsWifi)
                return true;

            if (U2NetStatus.IsMobileSignals && _owner.IsMobileNetWorkAvailable)
                return true;

            return false;
        }
    }

    private void OnDownloadFile(long size)
    {
        _owner.haveDownloadSize += size;

        if (BundleManager.OnDownloadProgress != null)
        {
            // Reports a fraction of the total: 25 MB of 100 MB gives 0.25.
            BundleManager.OnDownloadProgress((float)_owner.haveDownloadSize / _owner.totalDownLoadSize);
        }
    }

    private IEnumerator OnDownloadBundleFiles()
    {
        // IsDownloadStart is set once, so re-entering after CheckNetWork resumes without repeating
        // the start notice or resetting counts.
        if (!_owner.DownLoadController.IsDownloadStart)
        {
            Debugger.LogFormatColor("red", "更新资源开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
            _owner.DownLoadController.IsDownloadStart = true;

            if (BundleManager.OnDownloadEnter != null)
            {
                BundleManager.OnDownloadEnter(_owner.haveDownloadSize, _owner.totalDownLoadSize);
            }

            // A process-wide System.Net setting for concurrent connections to each host.
            ServicePointManager.DefaultConnectionLimit = 512;

            yield return null;
        }

		while (!_owner.DownLoadController.IsDownLoadFinished && !_owner.DownLoadController.IsNotEnoughMemory && IsNetWorkAvailable)
		{
			// Called once a frame, with the byte counter and the owner's config update forwarding
			// as callbacks.
			_owner.DownLoadController.OnCheckDownLoad(OnDownloadFile, OnUpdateBundleConfigs);
			yield return null;
		}

        if (_owner.DownLoadController.IsDownLoadFinished)
        {
            if (BundleManager.OnDownloadFinished != null)
            {
                BundleManager.OnDownloadFinished();
            }

            yield return null;

            Debugger.LogFormatColor("red", "更新资源完成时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
            ChangeState(BundleState.BundlesComplete);
        }
        else if (_owner.DownLoadController.IsNotEnoughMemory)
        {
            InfocManager.Instance.InfocUpLoad(InfocType.HotUpdate, 0, 0, 2);

            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("NOENOUGH_MEMORY_DESC"),
            delegate (bool ok)
            {
                // Any button closes the application.
                ApplicationUtils.KillApplication();
            }, true, true);
        }
        else
        {
            // Sends the same report codes as the low-space case, then returns to the network
            // check.
            InfocManager.Instance.InfocUpLoad(InfocType.HotUpdate, 0, 0, 2);
            ChangeState(BundleState.CheckNetWork);
        }
    }
}
