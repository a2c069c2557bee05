/*
 * Last loading step. It notifies listeners, runs BundleLoadManager's async load with progress and
 * error callbacks, then checks the error flag. A data error shows a popup and goes back to
 * Decompress. Otherwise it signals completion, drops both config dictionaries and moves to
 * Finished.
 */
using System.Collections;
using UnityEngine;
using U2;

public class BundleLoadFiles : BundleBehaviorsBase
{
    private bool _isDataError = false;

    public override void BundleBehaviorsRun()
    {
        // Reset on each run, so an error from an earlier attempt does not carry over.
        _isDataError = false;
        StartCoroutine(OnLoadBundleFiles());
    }

    private IEnumerator OnLoadBundleFiles()
    {
        Debugger.LogFormatColor("red", "预加载资源开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
        if (BundleManager.OnLoadDataEnter != null)
        {
            BundleManager.OnLoadDataEnter();
            yield return null;
        }

        // Waits until the load coroutine ends; OnLoadError may set the flag during it.
        yield return StartCoroutine(BundleLoadManager.Instance.LoadAssetAsync(OnLoadProgress, OnLoadError));

        if (_isDataError)
        {
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("RESOURCE_LOST_DESC"), 
            delegate(bool ok)
            {
                _isDataError = false;
                // A data error is recovered by rebuilding everything from the packaged archive.
                ChangeState(BundleState.Decompress);
            },true, true);
        }
        else
        {
            Debugger.LogFormatColor("red", "预加载资源结束时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
            if (BundleManager.OnLoadDataFinished != null)
            {
                BundleManager.OnLoadDataFinished();
            }

            // Both config dictionaries are released only on success, after OnLoadDataFinished has
            // run.
            _owner.LocalBundleConfigs = null;
            _owner.ServerBundleConfigs = null;

            ChangeState(BundleState.Finished);
        }
    }

    private void OnLoadProgress(float percent)
    {
        if (BundleManager.OnLoadDataProgress != null)
        {
            BundleManager.OnLoadDataProgress(percent);
        }
    }
    
    private void OnLoadError(bool isDataError)
    {
        _isDataError = isDataError;
    }
}
