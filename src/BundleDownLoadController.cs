/*
 * Schedules bundle downloads within a memory budget that is read once in OnInit, which must run
 * before any other call. Up to 32 downloads go into an active list and the rest wait in a queue.
 * Each OnCheckDownLoad pass starts active downloads whose size fits the budget, restarts those in
 * ReLoad and retires finished ones, admitting one queued download per retired one.
 * IsDownLoadFinished becomes true once both collections are empty.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;

public class BundleDownLoadController : MonoBehaviour
{
    private bool _isDownloadStart = false;
    private bool _isNotEnoughMemory = false;
    private bool _isDownloadFinished = false;

    private const int _maxSendCount = 32;
    private long _availableMemory;
    private long _currentUseMemory;
    private List<BundleDownLoad> _downloadList;
    private Queue<BundleDownLoad> _preDownloadQueue;
    private List<BundleDownLoad> _removeList;

    public bool IsDownloadStart
    {
        get
        {
            return _isDownloadStart;
        }
        set
        {
            _isDownloadStart = value;
        }
    }

    public bool IsNotEnoughMemory
    {
        get
        {
            return _isNotEnoughMemory;
        }
    }

    public bool IsDownLoadFinished
    {
        get
        {
            return _isDownloadFinished;
        }
    }

    public int DownLoadCount
    {
        get
        {
            return _downloadList.Count + _preDownloadQueue.Count;
        }
    }

    public void OnInit()
    {
        _availableMemory = SingletonMono<PromotionUtil>.Instance.GetCanMemory();
        U2.Debugger.LogFormatColor("green", "可用内存:{0}", BundleUtils.GetStringSize(_availableMemory));
        _currentUseMemory = 0;
        _downloadList = new List<BundleDownLoad>();
        _preDownloadQueue = new Queue<BundleDownLoad>();
        _removeList = new List<BundleDownLoad>();
        _isDownloadStart = false;
        _isNotEnoughMemory = false;
        _isDownloadFinished = false;
    }

    public void AddDownLoadFile(JsonObject jsonObject, string version, ref long totalDownLoadSize)
    {
        BundleDownLoad bundleDownLoad = new BundleDownLoad(jsonObject, version, ref totalDownLoadSize);

        // The 32-entry cap counts every active entry, started or not, so later files queue here
        // and are admitted only by SetNextDownLoad.
        if (_downloadList.Count < _maxSendCount)
        {
            _downloadList.Add(bundleDownLoad);
        }
        else
        {
            _preDownloadQueue.Enqueue(bundleDownLoad);
        }
    }

    public void OnCheckDownLoad(System.Action<long> downLoadProgress, System.Action<string, JsonObject> downLoadCallBack)
    {
        for (int i = 0; i < _downloadList.Count; i++)
        {
            if (_downloadList[i].DownloadState == BundleLoadState.UnLoad)
            {
                // Example: with 100 MB available and 80 MB in use, a 30 MB bundle gives 110 > 100,
                // so it is flagged and stays UnLoad to be checked again on the next pass.
                if (_currentUseMemory + _downloadList[i].DownloadSize > _availableMemory)
                {
                    U2.Debugger.LogFormatColor("red", "内存不足，请清理后在运行.下载文件：{0}， 可用内存：{1}"
                        , BundleUtils.GetStringSize(_downloadList[i].DownloadSize), BundleUtils.GetStringSize(_availableMemory));
                    _isNotEnoughMemory = true;
                }
                else
                {
                    // OnSend sets the state to InLoad at once, so later passes skip a running
                    // download instead of starting it twice; its size stays reserved until it
                    // reports Finished.
                    StartCoroutine(_downloadList[i].OnSend(downLoadProgress, downLoadCallBack));
                    _currentUseMemory += _downloadList[i].DownloadSize;
                }
            }
            else if (_downloadList[i].DownloadState == BundleLoadState.ReLoad)
            {
                // A retry reuses the memory reserved when the download first started, so nothing
                // is added here.
                StartCoroutine(_downloadList[i].OnSend(downLoadProgress, downLoadCallBack));
            }
            else if (_downloadList[i].DownloadState == BundleLoadState.Finished)
            {
                _currentUseMemory -= _downloadList[i].DownloadSize;
                // Finished entries are collected and removed after the loop, because removing them
                // inside it would shift indexes and skip the next entry.
                _removeList.Add(_downloadList[i]);
            }
        }

        int removeCount = _removeList.Count;
        if (removeCount > 0)
        {
            for (int i = 0; i < removeCount; ++i)
            {
                _downloadList.Remove(_removeList[i]);
                SetNextDownLoad();
            }

            _removeList.Clear();
        }

        if (_downloadList.Count <= 0 && _preDownloadQueue.Count <= 0)
        {
            _isDownloadFinished = true;
        }
    }

    private void SetNextDownLoad()
    {
        int index = 0;
        int queueCount = _preDownloadQueue.Count;
        // Visits each queued entry at most once and moves the first one that fits under the
        // remaining memory into the active list. Entries that do not fit go back to the end, so
        // the queue is rotated. An entry admitted here starts on the next OnCheckDownLoad pass.
        while (index < queueCount)
        {
            var bundleDownLoad = _preDownloadQueue.Dequeue();
            if (_currentUseMemory + bundleDownLoad.DownloadSize < _availableMemory)
            {
                _downloadList.Add(bundleDownLoad);
                break;
            }

            index++;
            _preDownloadQueue.Enqueue(bundleDownLoad);
        }
    }
}
