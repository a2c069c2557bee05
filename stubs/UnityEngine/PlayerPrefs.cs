// Stand-in for UnityEngine.PlayerPrefs: int/float/string settings kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
namespace UnityEngine
{
    public class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static readonly object gate = new object();
        static Store s_Store;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (s_Store != null) return s_Store;
                try { if (File.Exists(FilePath)) s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)); }
                catch (System.Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
                return s_Store ?? (s_Store = new Store());
            }
        }
        internal static void ClearCache() { lock (gate) s_Store = null; }
        static void Remove(Store d, string key) { d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (gate) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; } }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (gate) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; } }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (gate) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; } }
        public static bool HasKey(string key) { lock (gate) { Store d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); } }
        /// <summary>
        /// Every Set call here writes the whole file at once, while Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { lock (gate) { Remove(Data, key); s_Store.ints[key] = value; Write(); } }
        public static void SetFloat(string key, float value) { lock (gate) { Remove(Data, key); s_Store.floats[key] = value; Write(); } }
        public static void SetString(string key, string value) { lock (gate) { Remove(Data, key); s_Store.strings[key] = value ?? ""; Write(); } }
        public static void DeleteKey(string key) { lock (gate) { Remove(Data, key); Write(); } }
        public static void DeleteAll() { lock (gate) { s_Store = new Store(); Write(); } }
        public static void Save() { lock (gate) { Data.GetHashCode(); Write(); } }

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
