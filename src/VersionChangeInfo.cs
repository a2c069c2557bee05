/*
 * Holds a list of change entries in a ScriptableObject and picks the first one still to show. An
 * entry qualifies when isNotice is set and the SystemSafety flag stored under its key is false.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 可以做到跳转的变更
/// </summary>
[System.Serializable]
public class VersionChangeInfo
{
    public string versionChangeKey;
    public VersionChangeType type;
    public Sprite changeSprite;
    public string jumpName;
    public bool isNotice;
    public bool isVideo;
    public string videoPath;

    public bool IsCanShow()
    {
        if (!isNotice)
            return false;
        else
        {
            if (SystemSafety.GetValue<bool>(versionChangeKey))
                return false;
        }
        return true;
    }
}

public class VersionChangeInfos : ScriptableObject
{
    public List<VersionChangeInfo> changeInfos = new List<VersionChangeInfo>();

    /// <summary>
    /// Scans in list order, so earlier entries win; returns null when the list is empty or no entry
    /// qualifies.
    /// </summary>
    public VersionChangeInfo GetNoticeVersionChangeInfo()
    {
        for (int i = 0; i < changeInfos.Count; ++i)
        {
            if (changeInfos[i].IsCanShow())
            {
                return changeInfos[i];
            }
        }
        return null;
    }
}
