// GENERATED SKELETON (game secure prefs) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class SystemSafety
{
    public static T GetValue<T>(string key, T defaultValue = default(T)) { return default; }
    public static void SetValue<T>(string key, T value) { }
    public static string StringDecryptByDES(string a0, string a1, string a2) { return default; }
}
