// Stand-in for the Unity player loop: frame order, lifecycle messages, coroutines, Invoke, the destroy queue, Instantiate and the editor's field fill.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
    // Called by the Player: one frame in Unity's order, and a full reset between runs in one process.
    public static class PlayerLoop
    {
        public static void RunFrame() { Engine.RunFrame(); }
        public static void Reset() { Engine.Reset(); }
        public static void Quit() { Engine.Quit(); }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Assembly stubs = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static int fillDepth;

        class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; public bool cancelled; }

        internal static void RunFrame()
        {
            Time.Advance();
            StartPhase();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.AdvanceFixed();
                Time.inFixed = true;
                try { Phase("FixedUpdate"); Physics.Simulate(); } finally { Time.inFixed = false; }
            }
            Phase("Update");
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.cancelled || !Object.Alive(inv.owner)) { inv.cancelled = true; continue; }
                if (Time.time < inv.time - 1E-04f) continue;
                if (inv.repeat > 0f) inv.time += inv.repeat; else inv.cancelled = true;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
                if (m != null) Invoke(inv.owner, m, null);
            }
            invokes.RemoveAll(i => i.cancelled);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c)) { c.wait = null; Step(c); }
            coroutines.RemoveAll(c => c.done);
            Phase("LateUpdate");
            EndOfFrame();
        }

        static void StartPhase()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (Component c in live.ToArray())
                {
                    if (c.m_Started || c.m_Destroyed || !c.m_OnEnabled) continue;
                    c.m_Started = again = true;
                    IEnumerator r = Message(c, "Start") as IEnumerator;
                    if (r != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, r);
                }
            }
        }

        static void Phase(string message)
        {
            foreach (Component c in live.ToArray())
                if (c.m_Started && c.m_OnEnabled && !c.m_Destroyed) Message(c, message);
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            foreach (AsyncOperation op in operations.ToArray())
            {
                bool done;
                try { done = op.m_Poll(); } catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) { operations.Remove(op); op.Complete(); }
            }
            live.RemoveAll(c => c.m_Destroyed);
        }

        // Unity's quit: OnApplicationQuit to every live component, then every object is disabled and
        // destroyed; what they send on the way out is given time to arrive.
        internal static void Quit()
        {
            foreach (Component c in live.ToArray())
                if (!c.m_Destroyed && c.m_Awoken) Message(c, "OnApplicationQuit");
            // The newest objects go first, so the long-lived services they call on the way out are still there.
            GameObject[] all = gameObjects.ToArray();
            Array.Reverse(all);
            foreach (GameObject go in all)
                if (Object.Alive(go) && go.transform.parent == null) DestroyNow(go);
            Networking.WebFetch.Drain(3000);
        }

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (Object.Alive(go) && go.transform.parent == null) DestroyNow(go);
            gameObjects.Clear();
            live.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            operations.Clear();
            Time.Reset();
            PlayerPrefs.ClearCache();
            ScriptableObject.s_Live.Clear();
            SceneManagement.SceneManager.Reset();
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length < found.GetParameters().Length)) found = m;
            byName[name] = found;
            return found;
        }

        internal static object Message(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Invoke(c, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- lifecycle ----
        static bool IsEnabled(Component c) { Behaviour b = c as Behaviour; return b == null || b.m_Enabled; }

        static void Awake(Component c)
        {
            c.m_Awoken = true;
            live.Add(c);
            Message(c, "Awake");
        }

        internal static void Enable(Component c)
        {
            if (c.m_OnEnabled) return;
            c.m_OnEnabled = true;
            Message(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.m_OnEnabled) return;
            c.m_OnEnabled = false;
            Message(c, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c is Transform) continue;
                if (!go.activeInHierarchy) return;
                if (!c.m_Awoken) Awake(c);
                if (IsEnabled(c) && !c.m_Destroyed && go.activeInHierarchy) Enable(c);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_Active && go.activeInHierarchy) Activate(t.m_GameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_Active) Deactivate(t.m_GameObject);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return go.m_Transform as RectTransform ?? ReplaceTransform(go);
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: " + type.Name + " is not a concrete component type");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (fillDepth < 2)
            {
                fillDepth++;
                try { Fill(c); } finally { fillDepth--; }
            }
            if (go.activeInHierarchy)
            {
                Awake(c);
                if (IsEnabled(c) && !c.m_Destroyed && go.activeInHierarchy) Enable(c);
            }
            return c;
        }

        static RectTransform ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent };
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        // ---- what the editor would have filled ----
        static void Fill(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!Serialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
                    if (f.GetValue(c) != null) continue;
                    object v = Blank(c, f.FieldType, f.Name);
                    if (v != null) f.SetValue(c, v);
                }
        }

        // What Unity's serializer keeps: public or [SerializeField], not readonly, not [NonSerialized].
        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static bool IsEngineObject(Type t)
        {
            return t.Assembly == stubs && typeof(Object).IsAssignableFrom(t) && !t.IsAbstract
                && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        static object Blank(Component owner, Type ft, string name)
        {
            if (ft.IsArray) return IsEngineObject(ft.GetElementType()) ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                return IsEngineObject(ft.GetGenericArguments()[0]) ? Activator.CreateInstance(ft) : null;
            if (ft.Assembly != stubs || ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters) return null;
            if (!typeof(Object).IsAssignableFrom(ft))
                return ft.IsClass && ft.Namespace != null && ft.Namespace.StartsWith("UnityEngine") && ft.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(ft) : null;
            if (!IsEngineObject(ft)) return null;
            // An unassigned GameObject, Transform or component field gets a new child object named
            // after the field, carrying that component, while in Unity such a field stays null.
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                var child = new GameObject(name);
                if (owner.transform is RectTransform || ft == typeof(RectTransform) || ft.Namespace == "UnityEngine.UI" || ft.Namespace == "TMPro")
                    ReplaceTransform(child);
                child.m_Transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(ft)) return child.m_Transform;
                return AddComponent(child, ft);
            }
            // An unassigned field of another engine object type gets a new blank object named
            // after the field, while Unity leaves it null.
            Object asset;
            try { asset = (Object)Activator.CreateInstance(ft, true); }
            catch (MissingMethodException) { asset = (Object)RuntimeHelpers.GetUninitializedObject(ft); }
            asset.name = name;
            return asset;
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                Transform t = go.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                gameObjects.RemoveAll(g => g.m_Destroyed);
            }
            else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (c != null)
            {
                Disable(c);
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
            go.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) { StopCoroutines(mb); CancelInvoke(mb, null); }
            if (c.m_Awoken) Message(c, "OnDestroy");
            c.m_Destroyed = true;
        }

        // ---- Instantiate ----
        internal static void MakeAsset(GameObject go)
        {
            go.m_Asset = true;
            var tree = new HashSet<GameObject>();
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) tree.Add(t.gameObject);
            gameObjects.RemoveAll(tree.Contains);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
            if (src == null)
            {
                // Anything other than a GameObject or component is copied member by member, so its
                // arrays, lists and other reference fields are shared with the original, while
                // Unity copies through serialization and the clone gets its own.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
            Transform ct = clone.m_Transform, st = src.m_Transform;
            if (parent == null || worldPositionStays)
            {
                ct.m_LocalPosition = st.position;
                ct.m_LocalRotation = st.rotation;
                ct.m_LocalScale = st.lossyScale;
            }
            bool active = clone.m_Active || src.m_Asset;
            clone.m_Active = false;
            if (parent != null) ct.SetParent(parent, worldPositionStays);
            if (place != null) place(ct);
            clone.m_Active = active;
            if (clone.activeInHierarchy) Activate(clone);
            Object result;
            map.TryGetValue(original, out result);
            return result;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, hideFlags = src.hideFlags };
            go.m_Active = src.m_Active;
            map[src] = go;
            RectTransform srt = src.m_Transform as RectTransform;
            if (srt != null) ReplaceTransform(go).CopyLayout(srt);
            Transform t = go.m_Transform;
            t.m_LocalPosition = src.m_Transform.m_LocalPosition;
            t.m_LocalRotation = src.m_Transform.m_LocalRotation;
            t.m_LocalScale = src.m_Transform.m_LocalScale;
            map[src.m_Transform] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in src.m_Transform.m_Children)
            {
                if (ch.m_GameObject.m_Destroyed) continue;
                GameObject cc = CloneTree(ch.m_GameObject, map);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool all = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && !Serialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object, m;
            return o != null && map.TryGetValue(o, out m) ? m : v;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is Object) return Remap(v, map);
            Type t = v.GetType();
            if (v is Events.UnityEventBase && t.GetConstructor(Type.EmptyTypes) != null) return ((Events.UnityEventBase)v).CopyFor(o => (Object)Remap(o, map));
            if (t.IsArray)
            {
                var a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(Remap(e, map));
                return l;
            }
            // Any other value, such as an instance of a plain serializable class, is shared
            // between original and clone, and array or list elements are only remapped, not
            // copied, while Unity gives the clone its own deep copy.
            return v;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    foreach (Coroutine w in coroutines.ToArray())
                        if (!w.done && w.wait == (object)c) { w.wait = null; Step(w); }
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.wait = y;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) c.resumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            Coroutine sub = c.wait as Coroutine;
            if (sub != null) return sub.done;
            AsyncOperation op = c.wait as AsyncOperation;
            if (op != null) return op.isDone;
            if (c.frame == Time.frameCount) return false;
            // Every other yielded value resumes in the pass after Update on a later frame, while
            // Unity resumes WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate
            // after the next fixed step.
            return !(c.wait is WaitForSeconds) || Time.time >= c.resumeAt - 1E-04f;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine co)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && ((routine != null && c.routine == routine) || (co != null && c == (object)co))) c.done = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (FindMethod(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in invokes)
                if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
        }
    }
}
