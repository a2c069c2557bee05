/*
 * Picks how to continue before downloading. With no network it shows a popup and retries. On
 * mobile data it shows the remaining size and asks, then requires enough free space. On Wi-Fi it
 * goes straight to DownloadBundleFiles.
 */
using UnityEngine;
using U2;
using I2.Loc;

public class BundleCheckNetWork : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        if (!U2NetStatus.IsNetAvailable)
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("RESOURCE_FAILED_TITLE"), ScriptLocalization.Get("RESOURCE_FAILED_DESC"),
            delegate (bool ok)
            {
                StartCoroutine(ChangeStateDelay(BundleState.CheckNetWork, 0.2f));
            }, true, true);
        }
        else if (U2NetStatus.IsMobileSignals)
        {
            // Only what is still missing is shown: a total of 50 MB with 20 MB already downloaded
            // shows 30 MB.
            long size = _owner.totalDownLoadSize - _owner.haveDownloadSize;
            string nowifiSTring = "<color=#ffff00> " + BundleUtils.GetStringSize(size) + " </color>";
            PopupController.Instance.ShowDownLoadBundleSwitchMobileSignals(ScriptLocalization.Get("RESOURCE_UPDATE_TITLE"), string.Format(ScriptLocalization.Get("RESOURCE_NOWIFI_DESC"), nowifiSTring),
            delegate (bool ok)
            {
                // A refusal still moves on to DownloadBundleFiles, where IsNetWorkAvailable is
                // false on mobile data, so the download loop stops at once.
                _owner.IsMobileNetWorkAvailable = ok;
                StartCoroutine(ChangeStateCheckMemery(BundleState.DownloadBundleFiles, BundleUtils.GetMByte(size), 0));
            });
        }
        else if (U2NetStatus.IsWifi)
        {
            ChangeState(BundleState.DownloadBundleFiles);
        }
    }
}
