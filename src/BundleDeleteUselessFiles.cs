/*
 * Deletes the files listed in DeleteBundleConfigs on a background thread. Back on the main thread
 * it passes the removed keys to the owner. It then moves to CheckNetWork if downloads are queued,
 * or else to BundlesComplete.
 */
using System.Collections.Generic;
using System.Threading;
using U2;

public class BundleDeleteUselessFiles : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        OnDeleteUselessFilesEnter();
    }

    private void OnDeleteUselessFilesEnter()
    {
        Debugger.LogFormatColor("red", "OnDeleteUselessFiles begin Time = {0}", System.DateTime.UtcNow.ToLongTimeString());

        Thread onDeleteUselessFilesThread = new Thread(OnDeleteUselessFilesThread);
        onDeleteUselessFilesThread.IsBackground = true;
        onDeleteUselessFilesThread.Start();
    }

    private void OnDeleteUselessFilesThread()
    {
        List<string> deletedKeys = new List<string>();
        foreach (var value in _owner.DeleteBundleConfigs)
        {
            System.IO.FileInfo file = new System.IO.FileInfo(value.Value);
            // Files already gone are skipped and not reported: with three entries and one file
            // missing, two keys are passed on.
            if (file.Exists)
            {
                file.Delete();
                deletedKeys.Add(value.Key);
            }
        }
        // The list is cleared on the worker thread after every entry has been tried.
        _owner.DeleteBundleConfigs.Clear();

        UnityThreadDispatcher.RunOnMainThread(() =>
        {
            OnDeleteUselessFilesEnd(deletedKeys);
        });
    }

    private void OnDeleteUselessFilesEnd(List<string> deletedKeys)
    {
        Debugger.LogFormatColor("red", "OnDeleteUselessFiles end Time = {0}", System.DateTime.UtcNow.ToLongTimeString());

        // The keys are bundle names, as set by the comparison step.
        OnUpdateBundleConfigs(deletedKeys);
        ChangeState(_owner.DownLoadController.DownLoadCount > 0 ? BundleState.CheckNetWork : BundleState.BundlesComplete);
    }
}
