// Stand-in for UnityEngine.GameObject: a node holding a Transform and components, with active state and lifecycle calls.
using System;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal int m_Scene;
        internal bool m_Active = true;
        // A prefab asset: kept out of the scene (not found, ticked or unloaded); its clones start active.
        internal bool m_Asset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = SceneManagement.SceneManager.HandleForNewObject();
            Engine.gameObjects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept in this stub, unlike Unity, which accepts only layers 0 to 31 and logs
        /// an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(m_Transform.root.gameObject.m_Scene); } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false;
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_Active = value;
            bool now = activeInHierarchy;
            if (was && !now) Engine.Deactivate(this);
            else if (!was && now) Engine.Activate(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.gameObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (name.IndexOf('/') < 0) { if (go.name == name) return go; continue; }
                string path = name.TrimStart('/');
                int i = path.IndexOf('/');
                if (go.transform.parent == null && go.name == path.Substring(0, i))
                {
                    Transform t = go.transform.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var res = new List<T>();
            foreach (Component c in m_Components) if (c is T && !c.m_Destroyed) res.Add((T)(object)c);
            return res.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var res = new List<T>();
            Collect(m_Transform, includeInactive, res);
            return res.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> res)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy) return;
            res.AddRange(t.m_GameObject.GetComponents<T>());
            foreach (Transform c in t.m_Children.ToArray()) Collect(c, includeInactive, res);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length > 1) continue;
                found = true;
                Engine.Invoke(c, m, ps.Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
