// Typed key-value store over PlayerPrefs for the game's protected settings; values are kept as plain text.
using System;
using System.Globalization;
using UnityEngine;

public static class SystemSafety
{
    const string Prefix = "ss_";

    public static T GetValue<T>(string key, T defaultValue = default(T))
    {
        string text = PlayerPrefs.GetString(Prefix + key, null);
        if (text == null) return defaultValue;
        try
        {
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    public static void SetValue<T>(string key, T value)
    {
        PlayerPrefs.SetString(Prefix + key, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    // Hidden data is never decoded here: the encrypted text yields nothing.
    public static string StringDecryptByDES(string text, string key, string iv)
    {
        return string.Empty;
    }
}
