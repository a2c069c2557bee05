// Stand-in for UnityEngine.SceneManagement.Scene: a handle to a loaded (or once loaded) scene.
using System.Collections.Generic;
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle { get { return m_Handle; } }
        SceneManager.Data Data { get { return SceneManager.Get(m_Handle); } }
        public string name { get { return Data != null ? Data.name : null; } }
        public int buildIndex { get { return Data != null ? Data.buildIndex : -1; } }
        public bool isLoaded { get { return Data != null && Data.loaded; } }
        public bool IsValid() { return Data != null; }
        /// <summary>
        /// On a scene that is not loaded this stub returns an empty array, where Unity throws an
        /// ArgumentException.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var res = new List<GameObject>();
            foreach (GameObject go in Engine.gameObjects)
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene == m_Handle) res.Add(go);
            return res.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }
}
