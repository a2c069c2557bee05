// Stand-in for UnityEngine.ScriptableObject: a data asset; CreateInstance runs Awake and OnEnable.
using System.Collections.Generic;
namespace UnityEngine
{
    /// <summary>
    /// Unity's non-generic CreateInstance(Type) and CreateInstance(string) overloads are absent
    /// here.
    /// </summary>
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_Live = new List<ScriptableObject>();
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)System.Activator.CreateInstance(typeof(T), true);
            s_Live.Add(so);
            foreach (string m in new[] { "Awake", "OnEnable" })
            {
                System.Reflection.MethodInfo mi = Engine.FindMethod(typeof(T), m);
                if (mi != null && mi.GetParameters().Length == 0) Engine.Invoke(so, mi, null);
            }
            return so;
        }
    }
}
