// Stand-in for UnityEngine.Resources: loads from src/Resources (files as TextAsset, other assets as blank placeholders, prefabs through the Player's factory, made inactive and kept as assets); FindObjectsOfTypeAll also lists the assets loaded from bundles while they are held.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
    public sealed class Resources
    {
        public static string Root { get; set; } = FindRoot();
        public static Func<string, Object> PrefabFactory;
        // Assets loaded from asset bundles: like Unity's loaded assets, listed while something holds them.
        internal static readonly List<WeakReference<Object>> s_BundleAssets = new List<WeakReference<Object>>();

        static string FindRoot()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return null;
        }

        static string FindFile(string path)
        {
            if (Root == null) return null;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, name + ".*").Where(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string file = FindFile(path);
            // Any matching file loads as a TextAsset when the type asked for is Object, even an
            // image, while Unity returns the asset's own type, such as Texture2D.
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
                return file == null ? null : new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                Object o = PrefabFactory != null ? PrefabFactory(path) : null;
                GameObject go = o as GameObject;
                if (go != null) Engine.MakeAsset(go);
                if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return o;
            }
            if (file == null || type.IsAbstract) return null;
            Object asset;
            try { asset = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { asset = (Object)RuntimeHelpers.GetUninitializedObject(type); }
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var res = new List<T>();
            foreach (GameObject go in Engine.gameObjects.ToArray())
            {
                if (go is T) res.Add(go as T);
                foreach (Component c in go.m_Components) if (c is T && !c.m_Destroyed) res.Add(c as T);
            }
            foreach (ScriptableObject so in ScriptableObject.s_Live) if (so is T && !so.m_Destroyed) res.Add(so as T);
            s_BundleAssets.RemoveAll(w => { Object o; return !w.TryGetTarget(out o) || o.m_Destroyed; });
            foreach (WeakReference<Object> w in s_BundleAssets) { Object o; if (w.TryGetTarget(out o) && o is T) res.Add(o as T); }
            return res.ToArray();
        }

        /// <summary>
        /// This frees nothing and reports done at once, while Unity unloads assets that nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }
}
