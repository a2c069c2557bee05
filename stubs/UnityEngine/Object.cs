// Stand-in for UnityEngine.Object: base of engine objects, with Unity's "destroyed equals null" rule, Destroy and Instantiate.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        public HideFlags hideFlags { get; set; }
        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
        public static implicit operator bool(Object exists) { return Alive(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            if (!ax || !ay) return ax == ay;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null) return false;
            return this == o;
        }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { if (Alive(obj)) Engine.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            // The target's root is marked, however deep the target sits, while Unity only warns
            // and leaves a non-root object alone.
            if (go != null) go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.DontDestroyHandle;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var res = new List<T>();
            foreach (GameObject go in Engine.gameObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                T g = go as T;
                if (g != null) { res.Add(g); continue; }
                foreach (Component c in go.m_Components)
                {
                    T t = c as T;
                    if (t != null && (!(c is Behaviour) || ((Behaviour)c).enabled)) res.Add(t);
                }
            }
            return res.ToArray();
        }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, null, false, t => { t.position = position; t.rotation = rotation; });
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Instantiate(original, parent, worldPositionStays, null);
        }
    }
}
