/*
 * Holds one red-dot rule. Parse reads an id and a triggerConditions string into RedDotKey values
 * joined by And or Or. GetRedDotDisplayStatus checks those keys against RedDotManager's per-key
 * status.
 */
using SimpleJson;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RedDotConfig
{
    public int id;
    public ConditionalType conditionalType;
    public List<RedDotKey> redDotKeys;

    public void Parse(JsonObject jsonObject)
    {
        id = MyExtensions.GetInt(jsonObject, "id", 0);
        var temp = MyExtensions.GetString(jsonObject, "triggerConditions", string.Empty);
        string[] keys;
        // "&" is checked first, so a string containing both separators is split only on '&'.
        if (temp.Contains("&"))
        {
            conditionalType = ConditionalType.And;
            keys = temp.Split('&');
        }
        else if (temp.Contains("||"))
        {
            conditionalType = ConditionalType.Or;
            // This splits on each single '|', so "A||B" gives "A", "", "B"; the empty part fails
            // the IsDefined check below and is dropped.
            keys = temp.Split('|', '|');
        }
        else {
            conditionalType = ConditionalType.And;
            keys = new string[] { temp };
        }
        redDotKeys = new List<RedDotKey>();
        for (int i = 0; i < keys.Length; i++)
        {
            // Names must match exactly, so unknown names or ones with spaces, like " B" from "A &
            // B", are silently skipped.
            if (Enum.IsDefined(typeof(RedDotKey), keys[i]))
            {
                redDotKeys.Add((RedDotKey)Enum.Parse(typeof(RedDotKey), keys[i]));
            }
        }
    }

    public bool GetRedDotDisplayStatus() {
        if (conditionalType == ConditionalType.And)
        {
            return GetRedDotDisplayStatusByAnd();
        }
        else if (conditionalType == ConditionalType.Or) {
            return GetRedDotDisplayStatusByOr();
        }
        return false;
    }

    public bool IsContainsKey(RedDotKey key) {
        if (redDotKeys.Contains(key))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Over an empty key list And returns true while Or returns false.
    /// </summary>
    private bool GetRedDotDisplayStatusByAnd()
    {
        var result = true;
        for (int i = 0; i < redDotKeys.Count; i++)
        {
            if (!Singleton<RedDotManager>.Instance.GetRedDotKeyStatus(redDotKeys[i]))
            {
                result = false;
                break;
            }
        }
        return result;
    }
    private bool GetRedDotDisplayStatusByOr()
    {
        var result = false;
        for (int i = 0; i < redDotKeys.Count; i++)
        {
            if (Singleton<RedDotManager>.Instance.GetRedDotKeyStatus(redDotKeys[i]))
            {
                result = true;
                break;
            }
        }
        return result;
    }
}
