/*
 * Singleton holding red-dot configs by id and a count per RedDotKey, stored as JSON keyed by the
 * enum name. Init parses configs from CloudPlayerPrefs, then loads saved counts from SystemSafety.
 * Add, Remove and Clear change a count, save the JSON and raise OnUpdateRedDotKey.
 * GetRedDotKeyStatus reports a count above zero, which RedDotConfig uses for display.
 */
using SimpleJson;
using System;
using System.Collections.Generic;

public class RedDotManager : Singleton<RedDotManager>
{
    static readonly string Key_RedDot_Config = "RedDotConfig";
    static readonly string Key_RedDot_Cache = "RedDotCache";

    /// <summary>
    /// Static event carrying the changed key and whether its count now shows a dot.
    /// </summary>
    public static Action<RedDotKey, bool> OnUpdateRedDotKey;

    Dictionary<int, RedDotConfig> _redDotConfigs = new Dictionary<int, RedDotConfig>();
    JsonObject _redDotInfoCaches = new JsonObject();

    public override void OnSingletonInit()
    {
        InitRedDotConfig();
        ReadRedDotCache();
    }
    private void InitRedDotConfig()
    {
        JsonObject allJson = CloudPlayerPrefs.SharedInstance.GetJson(Key_RedDot_Config);
        _redDotConfigs = new Dictionary<int, RedDotConfig>();
        foreach (var key in allJson.Keys)
        {
            JsonObject json = allJson.GetJson(key);
            if (json != null)
            {
                // Config keys must be integer strings, or Convert.ToInt32 throws; a repeated id
                // keeps the last config.
                int id = Convert.ToInt32(key);
                RedDotConfig config = new RedDotConfig();
                config.Parse(json);
                if (_redDotConfigs.ContainsKey(id))
                {
                    _redDotConfigs[id] = config;
                }
                else
                {
                    _redDotConfigs.Add(id, config);
                }
            }
        }
    }
    private void ReadRedDotCache() {
        _redDotInfoCaches = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(SystemSafety.GetValue<string>(Key_RedDot_Cache, null));
    }

    public RedDotConfig GetRedDotConfigById(int id)
    {
        RedDotConfig config = null;
        bool success = _redDotConfigs.TryGetValue(id, out config);
        if (!success)
        {
            config = null;
            ALRALOR.Debugger.LogFormatColor("red", "red dot config error. id = {0}", id);
        }
        return config;
    }
    public void AddRedDotKeyMark(RedDotKey type)
    {
        // A new key starts at 1 and an existing one goes up by one. Example: a stored -2 becomes
        // -1, which is not above zero, so no event fires.
        int currNum = 1;
        if (_redDotInfoCaches != null)
        {
            if (_redDotInfoCaches.ContainsKey(type.ToString()))
            {
                currNum = _redDotInfoCaches.GetInt(type.ToString(), 0);
                currNum++;
                _redDotInfoCaches[type.ToString()] = currNum;
            }
            else
            {
                _redDotInfoCaches.Add(type.ToString(), currNum);
            }
        }
        else
        {
            _redDotInfoCaches = new JsonObject();
            _redDotInfoCaches.Add(type.ToString(), currNum);
        }

        if (currNum > 0)
        {
            if (OnUpdateRedDotKey != null)
            {
                OnUpdateRedDotKey(type, true);
            }
        }
        SystemSafety.SetValue(Key_RedDot_Cache, _redDotInfoCaches.ToString());
    }
    public void RemoveRedDotKeyMark(RedDotKey type)
    {
        // Counts are not floored, so removing at 0 gives -1 and two later adds are needed before
        // the dot shows. A missing key stays at 0, nothing is saved and the false event still
        // fires.
        int currNum = 0;
        if (_redDotInfoCaches != null && _redDotInfoCaches.ContainsKey(type.ToString()))
        {
            currNum = _redDotInfoCaches.GetInt(type.ToString(), 0);
            currNum--;
            _redDotInfoCaches[type.ToString()] = currNum;
            SystemSafety.SetValue(Key_RedDot_Cache, _redDotInfoCaches.ToString());
        }

        if (currNum <= 0)
        {
            if (OnUpdateRedDotKey != null) {
                OnUpdateRedDotKey(type, false);
            }
        }
    }
    public void ClearRedDotKeyMark(RedDotKey type)
    {
        // Reset to 0 and the event only happen when the key already has an entry.
        if (_redDotInfoCaches != null && _redDotInfoCaches.ContainsKey(type.ToString()))
        {
            _redDotInfoCaches[type.ToString()] = 0;
            if (OnUpdateRedDotKey != null)
            {
                OnUpdateRedDotKey(type, false);
            }
            SystemSafety.SetValue(Key_RedDot_Cache, _redDotInfoCaches.ToString());
        }
    }
    /// <summary>
    /// A missing key or a count of 0 or below reads as false.
    /// </summary>
    public bool GetRedDotKeyStatus(RedDotKey type)
    {
        bool result = false;
        if (_redDotInfoCaches != null && _redDotInfoCaches.ContainsKey(type.ToString())) {
            result = _redDotInfoCaches.GetInt(type.ToString(), 0) > 0 ? true : false;
        }
        return result;
    }
 }
