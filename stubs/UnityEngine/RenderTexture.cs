// Stand-in for UnityEngine.RenderTexture: a texture cameras render into; keeps its size and created state.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private bool m_Created;

        internal RenderTexture() { }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        /// <summary>
        /// Depth and format are ignored here, while Unity keeps both on the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public int antiAliasing { get; set; } = 1;

        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public bool IsCreated()
        {
            return m_Created;
        }

        public void Release()
        {
            m_Created = false;
        }
    }
}
