// Stand-in for UnityEngine.MeshFilter: holds the mesh of an object; mesh gives this filter's own copy of the shared one.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh m_Shared;
        private bool m_Instanced;

        public Mesh sharedMesh
        {
            get { return m_Shared; }
            set { m_Shared = value; m_Instanced = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Shared = m_Shared != null ? new Mesh(m_Shared) : new Mesh();
                    m_Instanced = true;
                }
                return m_Shared;
            }
            set { m_Shared = value; m_Instanced = value != null; }
        }
    }
}
