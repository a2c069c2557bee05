// Stand-in for UnityEngine.AssetBundle (AssetBundleModule): a bundle file here is JSON:
// {"assets": {"<name>": {"type": "TextAsset|AudioClip|AssetBundleManifest|GameObject|<Object type>", "text": "..." or {...JSON text}, "length": 1.5, "prefab": "<Resources path>", "data": {...fields}}},
//  "dependencies": {"<bundle>": ["<bundle>", ...]},   (dependencies: in the manifest bundle)
//  "scenes": ["<scene>", ...]}   (a scene bundle: while it is loaded, SceneManager loads these scenes by name). A file that isn't such JSON doesn't load.
// An engine asset that data refers to (a sprite, a texture) is a blank placeholder: {"name": "..."}. An enum value is its number or its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // Like Unity's serializer, a type with no parameterless constructor is made without running one.
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new BlankAssetConverter(), new JsonStringEnumConverter() },
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    ti =>
                    {
                        if (ti.Kind == System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object && !ti.Type.IsAbstract && ti.Type.IsClass
                            && ti.Type.GetConstructor(Type.EmptyTypes) == null)
                            ti.CreateObject = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ti.Type);
                    }
                }
            }
        };
        private readonly Dictionary<string, JsonElement> m_Assets = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Object> m_Loaded = new List<Object>();
        private readonly List<string> m_Scenes = new List<string>();
        private static readonly List<AssetBundle> s_SceneBundles = new List<AssetBundle>();
        private bool m_Unloaded;

        private AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            try
            {
                AssetBundle bundle = new AssetBundle();
                bundle.name = Path.GetFileName(path);
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(path)))
                {
                    JsonElement section;
                    if (doc.RootElement.TryGetProperty("assets", out section))
                        foreach (JsonProperty p in section.EnumerateObject()) bundle.m_Assets[p.Name] = p.Value.Clone();
                    if (doc.RootElement.TryGetProperty("scenes", out section))
                    {
                        foreach (JsonElement sc in section.EnumerateArray()) bundle.m_Scenes.Add(sc.GetString());
                        s_SceneBundles.Add(bundle);
                    }
                    if (doc.RootElement.TryGetProperty("dependencies", out section))
                        foreach (JsonProperty p in section.EnumerateObject())
                        {
                            List<string> deps = new List<string>();
                            foreach (JsonElement d in p.Value.EnumerateArray()) deps.Add(d.GetString());
                            bundle.m_Dependencies[p.Name] = deps.ToArray();
                        }
                }
                return bundle;
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + path + "': " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// The file is read and parsed at once, before the request is made, so any error is logged
        /// during this call; Unity's LoadFromFileAsync loads the bundle in the background.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public Object LoadAsset(string name)
        {
            JsonElement entry;
            if (m_Unloaded || name == null || !m_Assets.TryGetValue(name, out entry)) return null;
            Object asset = CreateAsset(name, entry);
            if (asset != null) m_Loaded.Add(asset);
            return asset;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name) as T;
        }

        /// <summary>
        /// The asset is built at once, before the request is made; Unity's LoadAssetAsync loads it
        /// in the background.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest(LoadAsset(name));
        }

        // false keeps the assets already loaded alive; true destroys them too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Unloaded = true;
            s_SceneBundles.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded) Destroy(o);
            m_Loaded.Clear();
        }

        internal static bool HasScene(string scene)
        {
            return s_SceneBundles.Exists(b => b.m_Scenes.Contains(scene));
        }

        private Object CreateAsset(string name, JsonElement entry)
        {
            string type = Str(entry, "type") ?? "TextAsset";
            Object asset;
            switch (type)
            {
                case "TextAsset":
                    JsonElement text;
                    asset = new TextAsset(entry.TryGetProperty("text", out text) && text.ValueKind == JsonValueKind.Object ? text.GetRawText() : Str(entry, "text") ?? "");
                    break;
                case "AudioClip":
                    JsonElement len;
                    asset = new AudioClip(entry.TryGetProperty("length", out len) ? len.GetSingle() : 0f);
                    break;
                case "AssetBundleManifest":
                    asset = new AssetBundleManifest(m_Dependencies);
                    break;
                case "GameObject":
                    // A GameObject asset returns straight from Resources.Load and never goes into
                    // m_Loaded, so Unload(true) does not destroy it, unlike Unity, where
                    // Unload(true) unloads every object loaded from the bundle.
                    return Resources.Load(Str(entry, "prefab") ?? name);
                default:
                    Type t = FindType(type);
                    if (t == null)
                    {
                        Debug.LogError("AssetBundle " + this.name + ": unknown asset type " + type);
                        return null;
                    }
                    JsonElement data;
                    asset = entry.TryGetProperty("data", out data)
                        ? (Object)JsonSerializer.Deserialize(data.GetRawText(), t, s_Options)
                        : (Object)Activator.CreateInstance(t, true);
                    break;
            }
            asset.name = name;
            Resources.s_BundleAssets.Add(new WeakReference<Object>(asset));
            return asset;
        }

        private static string Str(JsonElement e, string key)
        {
            JsonElement v;
            return e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        private static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name);
                if (t != null && typeof(Object).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        // Engine assets without a public constructor (Sprite, Texture2D, ...) are made blank, named as the data names them.
        private sealed class BlankAssetConverter : JsonConverterFactory
        {
            public override bool CanConvert(Type t)
            {
                return typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) == null;
            }

            public override JsonConverter CreateConverter(Type t, JsonSerializerOptions options)
            {
                return (JsonConverter)Activator.CreateInstance(typeof(Blank<>).MakeGenericType(t));
            }

            private sealed class Blank<T> : JsonConverter<T> where T : Object
            {
                public override T Read(ref Utf8JsonReader reader, Type t, JsonSerializerOptions options)
                {
                    using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
                    {
                        T asset;
                        try { asset = (T)Activator.CreateInstance(t, true); }
                        catch (MissingMethodException) { asset = (T)RuntimeHelpers.GetUninitializedObject(t); }
                        asset.name = Str(doc.RootElement, "name") ?? "";
                        return asset;
                    }
                }

                public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
                {
                    throw new NotSupportedException();
                }
            }
        }
    }
}
