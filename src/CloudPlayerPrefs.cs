// Key-value prefs kept locally and on the backend: Instance is the player's own, SharedInstance the shared remote config.
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;
using UnityEngine;

/// <summary>
/// All values live in memory in _data. Setters change only that object, while Save, SaveToBackend
/// and Apply write it to PlayerPrefs under LocalKey, and Save and SaveToBackend may also upload it.
/// </summary>
public class CloudPlayerPrefs : MonoBehaviour
{
    /// <summary>
    /// Each instance is created on first access, on its own GameObject that survives scene loads.
    /// </summary>
    static CloudPlayerPrefs _instance;
    static CloudPlayerPrefs _shared;

    public static event Action<CloudPlayerPrefs> OnLoaded;

    public bool IsShared;
    JsonObject _data = new JsonObject();
    /// <summary>
    /// Set only after a successful LoadFromBackend and never cleared; until then Save stays on this
    /// device.
    /// </summary>
    bool _synced;

    public static CloudPlayerPrefs Instance
    {
        get { return _instance ?? (_instance = Create(false)); }
    }

    public static CloudPlayerPrefs SharedInstance
    {
        get { return _shared ?? (_shared = Create(true)); }
    }

    static CloudPlayerPrefs Create(bool shared)
    {
        var go = new GameObject(shared ? "CloudPlayerPrefsShared" : "CloudPlayerPrefs");
        DontDestroyOnLoad(go);
        var prefs = go.AddComponent<CloudPlayerPrefs>();
        prefs.IsShared = shared;
        // Starts from this device's saved copy, and from an empty object when ToJson yields null.
        prefs._data = PlayerPrefs.GetString(prefs.LocalKey, string.Empty).ToJson() ?? new JsonObject();
        return prefs;
    }

    /// <summary>
    /// Separate PlayerPrefs keys keep the two instances from overwriting each other's local copy.
    /// </summary>
    string LocalKey { get { return IsShared ? "cloudprefs_shared" : "cloudprefs"; } }

    #region values
    bool TryGet(string key, out object value)
    {
        // A key holding null counts as missing, so the getters return their defaults.
        return _data.TryGetValue(key, out value) && value != null;
    }

    public int GetInt(string key) { return GetInt(key, 0); }

    public int GetInt(string key, int defaultValue)
    {
        object v;
        if (!TryGet(key, out v)) return defaultValue;
        // A value that does not convert gives the default: "42" gives 42, 3.7 gives 4, and "abc"
        // gives defaultValue.
        try { return Convert.ToInt32(v, CultureInfo.InvariantCulture); }
        catch (Exception) { return defaultValue; }
    }

    public float GetFloat(string key) { return GetFloat(key, 0f); }

    public float GetFloat(string key, float defaultValue)
    {
        object v;
        if (!TryGet(key, out v)) return defaultValue;
        try { return Convert.ToSingle(v, CultureInfo.InvariantCulture); }
        catch (Exception) { return defaultValue; }
    }

    public string GetString(string key, string defaultValue)
    {
        object v;
        // Numbers are written in the invariant culture, for example 1.5 gives "1.5".
        return TryGet(key, out v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : defaultValue;
    }

    // An object value, or one stored as JSON text; an empty object when there is none.
    public JsonObject GetJson(string key)
    {
        object v;
        if (TryGet(key, out v))
        {
            if (v is JsonObject) return (JsonObject)v;
            JsonObject parsed = v.ToString().ToJson();
            if (parsed != null) return parsed;
        }
        return new JsonObject();
    }

    /// <summary>
    /// Accepts a stored array or JSON text of one, and returns an empty array when the key is
    /// missing.
    /// </summary>
    JsonArray GetArray(string key)
    {
        object v;
        if (!TryGet(key, out v)) return new JsonArray();
        if (v is JsonArray) return (JsonArray)v;
        return SimpleJson.SimpleJson.DeserializeObject<JsonArray>(v.ToString()) ?? new JsonArray();
    }

    public List<ObscuredInt> GetIntList(string key)
    {
        object value;
        // A missing key gives null here, whereas GetStringList gives an empty list. An element
        // that does not convert throws, since nothing here catches it.
        if (!TryGet(key, out value)) return null;
        var list = new List<ObscuredInt>();
        foreach (object o in GetArray(key)) list.Add(Convert.ToInt32(o, CultureInfo.InvariantCulture));
        return list;
    }

    public List<ObscuredString> GetStringList(string key)
    {
        var list = new List<ObscuredString>();
        foreach (object o in GetArray(key)) list.Add(Convert.ToString(o, CultureInfo.InvariantCulture));
        return list;
    }

    /// <summary>
    /// Setters change only memory; nothing persists until Save or SaveToBackend.
    /// </summary>
    public void SetInt(string key, int value) { _data[key] = value; }

    public void SetFloat(string key, float value) { _data[key] = value; }

    public void SetString(string key, string value) { _data[key] = value; }

    public void SetIntList(string key, List<ObscuredInt> values)
    {
        var array = new JsonArray();
        // ObscuredInt values are stored as plain ints, so the JSON holds ordinary numbers.
        foreach (ObscuredInt v in values) array.Add((int)v);
        _data[key] = array;
    }

    /// <summary>
    /// A missing key counts as 0, so ChangeInt("x", 5) with no "x" stores 5.
    /// </summary>
    public void ChangeInt(string key, int amount) { SetInt(key, GetInt(key, 0) + amount); }

    public void ChangeFloat(string key, float amount) { SetFloat(key, GetFloat(key, 0f) + amount); }
    #endregion

    #region storage
    // Keeps the values on this device; once this session has read the account's values from the
    // backend, the backend's copy is kept current too.
    public void Save()
    {
        PlayerPrefs.SetString(LocalKey, _data.ToString());
        if (_synced) Upload(null);
    }

    // The Unity player's pause and quit keep the values set since the last save, as they keep PlayerPrefs.
    void OnApplicationPause(bool paused) { if (paused) Save(); }

    void OnApplicationQuit() { Save(); }

    public void SaveToBackend()
    {
        SaveToBackend(null);
    }

    public void SaveToBackend(Action<bool> callback)
    {
        // Unlike Save, this uploads even before the account has been loaded from the backend.
        PlayerPrefs.SetString(LocalKey, _data.ToString());
        Upload(callback);
    }

    void Upload(Action<bool> callback)
    {
        var body = new JsonObject();
        body["data"] = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(_data.ToString());
        // The callback gets only the success flag; a failed upload is not retried.
        Backend.Instance.Request("/save", body, r => { if (callback != null) callback(r.success); });
    }

    // The player's own values from the backend; a new account has none, so it gets this device's values.
    public void LoadFromBackend(Action<bool> callback)
    {
        Backend.Instance.Request("/load", null, r =>
        {
            if (r.success)
            {
                // Marked as synced even when the backend held no data, so later Save calls upload.
                _synced = true;
                JsonObject data = r.json.GetJson("data");
                // Apply replaces all local values with the backend's, so keys that exist only on
                // this device are dropped.
                if (data.Count > 0) Apply(data);
                else SaveToBackend(null);
            }
            if (callback != null) callback(r.success);
        });
    }

    // The shared remote config; on failure the copy kept from the last load stays.
    public void LoadShared(Action<bool> callback)
    {
        Backend.Instance.Request("/load/shared", null, r =>
        {
            // LoadShared never sets _synced, so Save on this instance only writes PlayerPrefs
            // unless LoadFromBackend succeeds on it.
            if (r.success) Apply(r.json.GetJson("data"));
            if (callback != null) callback(r.success);
        });
    }

    /// <summary>
    /// Listeners get the instance itself, so they can tell shared data from the player's own by
    /// IsShared.
    /// </summary>
    void Apply(JsonObject data)
    {
        _data = data;
        PlayerPrefs.SetString(LocalKey, _data.ToString());
        if (OnLoaded != null) OnLoaded(this);
    }
    #endregion
}
