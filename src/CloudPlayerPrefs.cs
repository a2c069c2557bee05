// GENERATED SKELETON (game persistence (used as a Unity object: `if (CloudPlayerPrefs.Instance)`)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CloudPlayerPrefs : UnityEngine.MonoBehaviour
{
    public static CloudPlayerPrefs Instance;
    public static event Action<CloudPlayerPrefs> OnLoaded;
    public static CloudPlayerPrefs SharedInstance;
    public virtual void ChangeFloat(string a0, float a1) { }
    public virtual void ChangeInt(string a0, int a1) { }
    public virtual float GetFloat(string a0) { return default; }
    public virtual float GetFloat(string a0, float a1) { return default; }
    public virtual int GetInt(string a0, int a1) { return default; }
    public virtual int GetInt(string a0) { return default; }
    public virtual List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> GetIntList(string a0) { return default; }
    public virtual SimpleJson.JsonObject GetJson(string a0) { return default; }
    public virtual string GetString(string a0, string a1) { return default; }
    public virtual List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString> GetStringList(string a0) { return default; }
    public bool IsShared;
    public virtual void LoadFromBackend(Action<dynamic> a0) { }
    public virtual void Save() { }
    public virtual void SaveToBackend(Action<dynamic> a0) { }
    public virtual void SaveToBackend() { }
    public virtual void SetFloat(string a0, float a1) { }
    public virtual void SetInt(string a0, int a1) { }
    public virtual void SetIntList(string a0, List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> a1) { }
    public virtual void SetString(string a0, dynamic a1) { }
}
