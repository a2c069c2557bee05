/*
 * Downloads one asset bundle described by a JSON config entry, writes it under the local bundle
 * folder and accepts it only when the written file's MD5 matches the entry. The constructor reads
 * the name, size and MD5 from the entry and adds the size to the caller's running total. The
 * controller then runs OnSend as a coroutine and polls DownloadState, which moves from UnLoad to
 * InLoad and then to Finished, or to ReLoad so the download is sent again.
 */
using System.IO;
using System.Collections;
using UnityEngine.Networking;
using SimpleJson;

/// <summary>
/// 下载资源
/// </summary>
public class BundleDownLoad
{
    private BundleLoadState _downloadState;
    private JsonObject _bundeleConfigJson;
    private string _bundleName;
    private string _downLoadUrl;
    private string _saveLocalPath;
    private long _bundleSize;
    private string _bundleMd5;

    /// <summary>
    /// totalDownLoadSize is passed by ref so each constructed download adds its declared size to
    /// the caller's sum; a missing size counts as 0.
    /// </summary>
    public BundleDownLoad(JsonObject jsonObject, string version, ref long totalDownLoadSize)
    {
        _downloadState = BundleLoadState.UnLoad;
        _bundeleConfigJson = jsonObject;
        _bundleName = jsonObject.GetString(BundleUtils.BundleName, string.Empty);
        _downLoadUrl = BundleUtils.GetDownLoadFileURL(version, _bundleName);
        _saveLocalPath = BundleUtils.GetLocalFilePath(_bundleName);
        _bundleSize = jsonObject.GetLong(BundleUtils.BundleSize, 0L);
        _bundleMd5 = jsonObject.GetString(BundleUtils.BundleMd5, string.Empty);
        totalDownLoadSize += _bundleSize;
    }

    public BundleLoadState DownloadState
    {
        get
        {
            return _downloadState;
        }
    }

    public long DownloadSize
    {
        get
        {
            return _bundleSize;
        }
    }

    /// <summary>
    /// Resolves both paths to full form and adds one trailing separator to the base, so a sibling
    /// folder such as bundles2 does not match a base named bundles. An empty LocalFolder means the
    /// current directory, and any path error yields false. The comparison is ordinal and so
    /// case-sensitive.
    /// </summary>
    private static bool IsInsideLocalFolder(string path)
    {
        try
        {
            var folder = string.IsNullOrEmpty(BundleUtils.LocalFolder) ? "." : BundleUtils.LocalFolder;
            var basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    public IEnumerator OnSend(System.Action<long> downLoadProgress, System.Action<string, JsonObject> downLoadCallBack)
    {
        // A name that resolves outside the local folder, for example one containing ../, is marked
        // Finished without downloading, so the controller drops it and no callback fires.
        if (string.IsNullOrEmpty(_saveLocalPath) || !IsInsideLocalFolder(_saveLocalPath))
        {
            U2.Debugger.LogFormatColor("red", "Invalid bundle name, skip download:{0}", _bundleName);
            _downloadState = BundleLoadState.Finished;
            yield break;
        }

        _downloadState = BundleLoadState.InLoad;
        var request = new UnityWebRequest(_downLoadUrl);
        request.method = UnityWebRequest.kHttpVerbGET;
        request.uploadHandler = new UploadHandlerRaw(null);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.timeout = 15;
        yield return request.Send();

        if (request.isError)
        {
            U2.Debugger.LogFormatColor("red", "Download error, download again:{0}", _bundleName);
            _downloadState = BundleLoadState.ReLoad;
        }
        else if (request.isDone)
        {
            var data = request.downloadHandler.data;
            var localMd5 = "";
            using (var fs = new FileStream(_saveLocalPath, FileMode.Create))
            {
                fs.Write(data, 0, data.Length);
                fs.Flush();
                localMd5 = BundleUtils.BuildFileMd5(fs);
                fs.Close();
                fs.Dispose();
            }

            // Only a matching MD5 reports progress and calls back; a mismatch sets ReLoad so the
            // controller sends the request again.
            if (localMd5 == _bundleMd5)
            {
                if (downLoadProgress != null)
                {
                    downLoadProgress((long)request.downloadedBytes);
                }

                if (downLoadCallBack != null)
                {
                    downLoadCallBack(_bundleName, _bundeleConfigJson);
                }

                request.Dispose();
                _downloadState = BundleLoadState.Finished;
            }
            else
            {
                _downloadState = BundleLoadState.ReLoad;
            }
        }
    }
}
