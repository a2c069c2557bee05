/*
 * Decides whether to open the version-change submenu. The VersionChangeInfos asset is loaded on
 * Awake, with the load retried lazily before each check if it failed. Each key is opened at most
 * once for this manager instance. The persistent SystemSafety flag is set only when the submenu
 * callback reports true, so a dismissed entry can come back with a fresh manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 版本变更管理类
/// </summary>
public class VersionChangeManager : MonoBehaviour
{
    private static VersionChangeManager _instance;
    public static VersionChangeManager Instance { get { return _instance; } }

    private VersionChangeInfos _versionChangeInfos = null;

    /// <summary>
    /// Records, by versionChangeKey, which entries this instance has already opened; it is kept
    /// only in memory.
    /// </summary>
    private Dictionary<string, bool> _alreadyShow = new Dictionary<string, bool>();

    void Awake()
    {
        _instance = this;
        // 加载版本变更配置表
        _versionChangeInfos = BundleLoadManager.Instance.LoadAsset<VersionChangeInfos>("VersionChangeInfos", true);
    }

    /// <summary>
    /// Reloads the asset if Awake got null, then logs an exception and returns false if it is still
    /// missing.
    /// </summary>
    private bool CheckVersionChangeConfig()
    {
        if (_versionChangeInfos == null)
        {
            _versionChangeInfos = BundleLoadManager.Instance.LoadAsset<VersionChangeInfos>("VersionChangeInfos", true);
        }

        if (_versionChangeInfos == null)
        {
            Debug.LogException(new Exception("_versionChangeInfos is null"));
            return false;
        }
        return true;
    }

    public bool OnCheckVersionChange()
    {
        #region 检查版本变更相关

        if (!CheckVersionChangeConfig())
        {
            return false;
        }

        var changeInfo = _versionChangeInfos.GetNoticeVersionChangeInfo();
        if (null == changeInfo)
        {
            return false;
        }

        if (SystemSafety.GetValue<bool>(changeInfo.versionChangeKey))
        {
            return false;
        }

        // TryGetValue leaves alreadyShown false for a new key, and the key is then added as false
        // so the indexer below can overwrite it.
        bool alreadyShown = false;
        if (!_alreadyShow.TryGetValue(changeInfo.versionChangeKey, out alreadyShown))
        {
            _alreadyShow.Add(changeInfo.versionChangeKey, false);
        }

        if (alreadyShown)
        {
            return false;
        }

        // The key is marked before the menu opens, so a second call returns false even before the
        // user answers.
        _alreadyShow[changeInfo.versionChangeKey] = true;

        // changeInfo goes to the submenu as data, and the callback persists the key only on true.
        SubMenuStateController.Instance.OpenSubMenu(SubMenuState.VERSION_CHANGE, (b) =>
        {
            if (b)
            {
                SystemSafety.SetValue<bool>(changeInfo.versionChangeKey, true);
            }
        }, changeInfo);
        return true;

        #endregion
    }

}
