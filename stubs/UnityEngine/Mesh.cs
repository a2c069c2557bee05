// Stand-in for UnityEngine.Mesh: keeps vertices, triangles, colours and UVs.
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];
        private Color[] m_Colors = new Color[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private bool m_Dynamic;

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
            m_Uv2 = (Vector2[])source.m_Uv2.Clone();
        }

        // Like Unity, the getters return copies.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            // No check is made here, unlike Unity, which rejects an index count that is not a
            // multiple of three or an index past the vertices.
            set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Vector2[] uv2
        {
            get { return (Vector2[])m_Uv2.Clone(); }
            set { m_Uv2 = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public void SetVertices(List<Vector3> inVertices) { m_Vertices = inVertices.ToArray(); }

        /// <summary>
        /// The submesh argument is ignored and the list replaces every triangle, unlike Unity,
        /// which sets only that submesh's triangles.
        /// </summary>
        public void SetTriangles(List<int> triangles, int submesh) { m_Triangles = triangles.ToArray(); }

        public void SetColors(List<Color> inColors) { m_Colors = inColors.ToArray(); }

        public void MarkDynamic() { m_Dynamic = true; }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Colors = new Color[0];
            m_Uv = new Vector2[0];
            m_Uv2 = new Vector2[0];
        }
    }
}
