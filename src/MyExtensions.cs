// Typed reads from SimpleJson objects (missing or unconvertible values give the default), string parsing to JSON, and small string helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJson;

public static class MyExtensions
{
    /// <summary>
    /// Succeeds only when the object and the key are non-null, the key exists and its value is not
    /// null, so a key stored with a JSON null reads exactly like a missing key; value is cleared
    /// first so it is always assigned.
    /// </summary>
    static bool TryGet(JsonObject json, string key, out object value)
    {
        value = null;
        return json != null && key != null && json.TryGetValue(key, out value) && value != null;
    }

    /// <summary>
    /// A value already of type T is returned unchanged. A string read as bool is true only for "1"
    /// or "true" in any case, so "0" or "yes" give false rather than the default. Everything else
    /// goes through Convert.ChangeType with the invariant culture, and any failure (bad format,
    /// overflow, null for a value type, unsupported type) returns defaultValue. Example for int: a
    /// double 2.5 gives 2, the string "2.5" gives the default, and a long above int.MaxValue
    /// overflows to the default.
    /// </summary>
    static T Convert<T>(object value, T defaultValue)
    {
        if (value is T) return (T)value;
        try
        {
            if (typeof(T) == typeof(bool) && value is string)
            {
                string s = (string)value;
                return (T)(object)(s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase));
            }
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    static T Get<T>(JsonObject json, string key, T defaultValue)
    {
        object value;
        // A missing or null entry returns the default without any conversion attempt.
        return TryGet(json, key, out value) ? Convert(value, defaultValue) : defaultValue;
    }

    public static int GetInt(this JsonObject json, string key, int defaultValue = 0) { return Get(json, key, defaultValue); }
    public static long GetLong(this JsonObject json, string key, long defaultValue = 0) { return Get(json, key, defaultValue); }
    public static float GetFloat(this JsonObject json, string key, float defaultValue = 0) { return Get(json, key, defaultValue); }
    public static double GetDouble(this JsonObject json, string key, double defaultValue = 0) { return Get(json, key, defaultValue); }
    public static bool GetBool(this JsonObject json, string key, bool defaultValue = false) { return Get(json, key, defaultValue); }

    /// <summary>
    /// Bools become lowercase "true"/"false" rather than bool.ToString's "True", and numbers use
    /// the invariant culture, so 1.5 always reads "1.5" and never "1,5"; nested objects and arrays
    /// fall through to their own ToString.
    /// </summary>
    public static string GetString(this JsonObject json, string key, string defaultValue = null)
    {
        object value;
        if (!TryGet(json, key, out value)) return defaultValue;
        if (value is string) return (string)value;
        if (value is bool) return (bool)value ? "true" : "false";
        if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
        return value.ToString();
    }

    // Objects stored as JSON text are parsed; a missing key gives an empty object, so a new
    // player's "{ }" save reads through.
    public static JsonObject GetJson(this JsonObject json, string key)
    {
        object value;
        if (!TryGet(json, key, out value)) return new JsonObject();
        // Text that does not parse as an object gives null here, not an empty object.
        if (value is string) return ((string)value).ToJson();
        // Any other non-object value, such as a number or an array, also gives null, so chained
        // calls must be ready for null.
        return value as JsonObject;
    }

    public static JsonArray GetArray(this JsonObject json, string key)
    {
        object value;
        if (!TryGet(json, key, out value)) return new JsonArray();
        if (value is string)
        {
            object parsed;
            // Text that is not valid JSON, or parses to something other than an array, gives null,
            // unlike a missing key, which gives an empty array.
            return SimpleJson.SimpleJson.TryDeserializeObject((string)value, out parsed) ? parsed as JsonArray : null;
        }
        // An array set as metadata (SetMetadataItem) is kept as it was given.
        if (value is System.Collections.IEnumerable && !(value is JsonArray))
        {
            var list = new JsonArray();
            foreach (object item in (System.Collections.IEnumerable)value) list.Add(item);
            return list;
        }
        return value as JsonArray;
    }

    public static T[] GetArray<T>(this JsonObject json, string key)
    {
        JsonArray array = json.GetArray(key);
        if (array == null) return null;
        var result = new T[array.Count];
        // Null and unconvertible elements both become default(T); for int, [1, "x", null] gives
        // [1, 0, 0].
        for (int i = 0; i < array.Count; i++) result[i] = array[i] == null ? default(T) : Convert(array[i], default(T));
        return result;
    }

    public static int[] GetIntArray(this JsonObject json, string key) { return json.GetArray<int>(key); }

    public static string[] GetStringArray(this JsonObject json, string key)
    {
        JsonArray array = json.GetArray(key);
        if (array == null) return null;
        var result = new string[array.Count];
        // Unlike GetString, a bool element comes out as "True" or "False" here, since
        // Convert.ToString is used.
        for (int i = 0; i < array.Count; i++) result[i] = array[i] == null ? null : System.Convert.ToString(array[i], CultureInfo.InvariantCulture);
        return result;
    }

    public static List<int> GetIntList(this JsonArray array)
    {
        var list = new List<int>();
        // A null array gives an empty list, not null.
        if (array == null) return list;
        foreach (object item in array) list.Add(Convert(item, 0));
        return list;
    }

    // Deep copy.
    public static JsonObject Clone(this JsonObject json)
    {
        // The copy is rebuilt from the serialized text, so it shares no nested objects with the
        // source.
        return json == null ? null : json.ToString().ToJson();
    }

    // Null for empty or invalid text, or text that is not an object.
    public static JsonObject ToJson(this string text)
    {
        // Only an object at the top level is returned; array text or a bare value also gives null.
        if (string.IsNullOrEmpty(text)) return null;
        object parsed;
        return SimpleJson.SimpleJson.TryDeserializeObject(text, out parsed) ? parsed as JsonObject : null;
    }

    // True when any of the values occurs in the string.
    public static bool Contains(this string self, params string[] values)
    {
        if (self == null || values == null) return false;
        foreach (string value in values)
        {
            // Null and empty entries are skipped because IndexOf with an empty string would match
            // every string; matching is ordinal and so case-sensitive.
            if (!string.IsNullOrEmpty(value) && self.IndexOf(value, StringComparison.Ordinal) >= 0) return true;
        }
        return false;
    }

    // Whether json[key] already holds this value; numbers compare by value, objects by JSON text.
    public static bool IsSameValue(JsonObject json, string key, object value)
    {
        object current;
        if (json == null || !json.TryGetValue(key, out current)) return false;
        // Two nulls are equal; a null never equals a non-null value.
        if (current == null || value == null) return current == null && value == null;
        // Numbers of different types compare as doubles, so a long 5, an int 5 and a double 5.0
        // all count as the same.
        if (IsNumber(current) && IsNumber(value))
            return System.Convert.ToDouble(current, CultureInfo.InvariantCulture) == System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        if (current is JsonObject || current is JsonArray || value is JsonObject || value is JsonArray)
            return current.ToString() == value.ToString();
        // Otherwise plain Equals decides, so the string "5" and the number 5 differ.
        return current.Equals(value);
    }

    static bool IsNumber(object value)
    {
        return value is int || value is long || value is float || value is double || value is short || value is byte || value is decimal || value is uint || value is ulong;
    }

    // Sets the public fields of target whose names are keys of json (CarInfo from the shared "cars" entry).
    public static void ParseFromJson(this object target, JsonObject json)
    {
        if (target == null || json == null) return;
        // Only public instance fields are set, never properties; fields with no matching key, or
        // whose key holds null, keep their current value.
        foreach (var field in target.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            object value;
            if (!TryGet(json, field.Name, out value)) continue;
            if (value is JsonObject && !field.FieldType.IsPrimitive && field.FieldType != typeof(string))
            {
                // The existing instance is reused, or one is made with its parameterless
                // constructor, filled recursively and written back; the write-back is what makes
                // struct fields keep the change, since GetValue hands back a boxed copy.
                object inner = field.GetValue(target) ?? Activator.CreateInstance(field.FieldType);
                inner.ParseFromJson((JsonObject)value);
                field.SetValue(target, inner);
            }
            else
            {
                // Enums parse from the value's text, either a name or a number; a value that
                // cannot convert leaves the field unchanged.
                try { field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value.ToString()) : System.Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture)); }
                catch (Exception) { }
            }
        }
    }

    // The same from the shared remote config's entry named after the target's type (plus suffix),
    // e.g. CarUpgradeManager's "settings" from the "CarUpgradeManager" entry the local economy prices with.
    public static void ParseSharedJson(this object target, string suffix)
    {
        var shared = CloudPlayerPrefs.SharedInstance;
        if (target == null || shared == null) return;
        // A missing entry reads as an empty object, so nothing on the target changes.
        target.ParseFromJson(shared.GetJson(target.GetType().Name + suffix));
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Range with int bounds excludes its maximum, so i + 1 lets the element swap with
            // itself; lists of zero or one element are left as they are.
            int j = UnityEngine.Random.Range(0, i + 1);
            T t = list[i]; list[i] = list[j]; list[j] = t;
        }
    }
}
