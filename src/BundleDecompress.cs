/*
 * Rebuilds the local bundle folder from the packaged archive. It deletes LocalFolder, reads the
 * platform zip from StreamingAssets and writes it to persistent data. A background thread then
 * LZMA-decompresses it to a .upk file and unpacks that, deleting each intermediate file. The
 * worker writes progress, which Update forwards on the main thread; success and failure are sent
 * back through UnityThreadDispatcher. Success leads to LoadLocalConfig.
 */
using System.Threading;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using U2;
using System;
using Object = System.Object;

public class BundleDecompress : BundleBehaviorsBase
{
    /// <summary>
    /// Progress is split into halves: decompression covers 0 to 0.5 and unpacking covers 0.5 to 1.
    /// </summary>
    const float DecompressValue = 1.0f;
    const float DecompressTotal = 2.0f;

    /// <summary>
    /// Written by the decompression thread and read by Update.
    /// </summary>
    float _decompressProgress = 0.0f;

    public override void BundleBehaviorsRun()
    {
        StartCoroutine(OnDecompressFiles());
    }

    private IEnumerator OnDecompressFiles()
    {
        Debugger.LogFormatColor("red", "解压缩开始时间：{0}", DateTime.UtcNow.ToLongTimeString());
        // Each pass, retries included, starts from an empty folder.
        if (System.IO.Directory.Exists(BundleUtils.LocalFolder))
        {
            BundleUtils.DeleteFolder(BundleUtils.LocalFolder);
        }

        // One frame passes after the handler runs, before the archive read starts.
        if (BundleManager.OnDecompressEnter != null)
        {
            BundleManager.OnDecompressEnter();
            yield return null;
        }

        string streamAssetsZipPath = string.Format("{0}/{1}", BundleUtils.StreamingAssetsPath, BundleUtils.Platform + ".zip");
        string presistentDataZipPath = string.Format("{0}/{1}", BundleUtils.PersistentDataPath, BundleUtils.Platform + ".zip");
        string presistentDataUpkPath = string.Format("{0}/{1}", BundleUtils.PersistentDataPath, BundleUtils.Platform + ".upk");
        string presistentDataUnPackPath = string.Format("{0}/", BundleUtils.PersistentDataPath);

        WWW www = new WWW(streamAssetsZipPath);
        yield return www;
        // A read error re-enters Decompress, which starts the whole step over.
        if (!string.IsNullOrEmpty(www.error))
        {
            ChangeState(BundleState.Decompress);
        }
        else if (www.isDone)
        {
            System.IO.File.WriteAllBytes(presistentDataZipPath, www.bytes);
            Debugger.LogFormatColor("yellow", "下载成功,进入解压缩.");
            Debugger.LogFormatColor("yellow", "streamAssetsZipPath = {0}, bytes lenghth = {1}, copy finished = {2}, Platform = {3}", streamAssetsZipPath, www.bytes.Length, System.IO.File.Exists(presistentDataZipPath), BundleUtils.Platform);
            // The order is fixed: OnDecompressThread reads the zip, the upk and the unpack folder
            // by index 0, 1 and 2.
            List<string> listObj = new List<string>() { presistentDataZipPath, presistentDataUpkPath, presistentDataUnPackPath };
            Thread onDecompressThread = new Thread(new ParameterizedThreadStart(OnDecompressThread));
            onDecompressThread.IsBackground = true;
            onDecompressThread.Start(listObj);
        }
    }

    private void OnDecompressThread(Object obj)
    {
        List<string> listObj = obj as List<string>;
        string presistentDataZipPath = listObj[0];
        string presistentDataUpkPath = listObj[1];
        string presistentDataUnPackPath = listObj[2];

        // A leftover .upk from an earlier attempt is removed before decompressing.
        if (System.IO.File.Exists(presistentDataUpkPath))
        {
            System.IO.File.Delete(presistentDataUpkPath);
        }

        try
        {
            ZipUtils.DecompressFileLZMA(presistentDataZipPath, presistentDataUpkPath, new CodeProgress(OnDecompressFileProgress));
            System.IO.File.Delete(presistentDataZipPath);
            ZipUtils.UnPackFolder(presistentDataUpkPath, presistentDataUnPackPath, OnUnPackFolderProgress);
            System.IO.File.Delete(presistentDataUpkPath);
        }
        catch (Exception e)
        {
            // Failure is handled on the main thread, because ChangeState runs owner code there.
            UnityThreadDispatcher.RunOnMainThread(()=>
            {
                Debugger.LogFormatColor("red", "Decompress failed: {0}", e.ToString());
                // On failure it goes back into Decompress, which clears the folder and tries again.
                ChangeState(BundleState.Decompress);
            });
            return;
        }

        UnityThreadDispatcher.RunOnMainThread(()=>
        {
            StartCoroutine(OnDecompressFilesFinished());
        });
    }

    private void OnDecompressFileProgress(long fileSize, long processSize)
    {
        // Halfway through decompression, 30 of 60 bytes, gives 0.5 / 2 = 0.25.
        _decompressProgress = (processSize / (float)fileSize) / DecompressTotal;
    }

    private void OnUnPackFolderProgress(float percent)
    {
        // Half-way through unpacking gives (0.5 + 1) / 2 = 0.75.
        _decompressProgress = (percent + DecompressValue) / DecompressTotal;
    }

    void Update()
    {
        // Progress is forwarded only while the state is Decompress and the value is at most 1.
        if (this._owner.CurrentState == BundleState.Decompress && _decompressProgress <= DecompressValue)
        {
            if (BundleManager.OnDecompressProgress != null)
            {
                BundleManager.OnDecompressProgress(_decompressProgress);
            }
        }
    }

    private IEnumerator OnDecompressFilesFinished()
    {
        if (BundleManager.OnDecompressFinished != null)
        {
            BundleManager.OnDecompressFinished();
            // One frame passes after the finished handler, before the report and the state change.
            yield return null;
        }
        InfocManager.Instance.InfocUpLoad(InfocType.HotUpdate, 1, 0, 0);
        Debugger.LogFormatColor("green", "解压缩结束时间：{0}", DateTime.UtcNow.ToString());
        ChangeState(BundleState.LoadLocalConfig);
    }
}
