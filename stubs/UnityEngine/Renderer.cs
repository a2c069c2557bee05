// Stand-in for UnityEngine.Renderer: keeps its materials; material gives this renderer's own copy of the shared one.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Shared;
        private bool m_Instanced;

        public bool enabled { get; set; } = true;

        // Seen by an enabled camera (checked at the object's position; nothing is drawn).
        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy && Camera.AnySees(transform.position); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return transform.localToWorldMatrix; }
        }

        public Material sharedMaterial
        {
            get { return m_Shared; }
            set { m_Shared = value; m_Instanced = false; }
        }

        public Material material
        {
            get
            {
                if (!m_Instanced && m_Shared != null)
                {
                    m_Shared = new Material(m_Shared);
                    m_Instanced = true;
                }
                return m_Shared;
            }
            set { m_Shared = value; m_Instanced = value != null; }
        }
    }
}
