// Stand-in for UnityEngine.Camera: keeps its view settings and target; Render draws nothing. main is the first enabled camera.
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_Enabled = new List<Camera>();
        private float m_Aspect = -1;

        public static Camera main
        {
            get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; }
        }

        // Whether a world point is inside this camera's view (Unity's culling, for a point).
        internal bool Sees(Vector3 worldPoint)
        {
            if (!isActiveAndEnabled) return false;
            Vector3 p = transform.InverseTransformPoint(worldPoint);
            if (p.z <= 0 || p.z > farClipPlane) return false;
            float halfH = orthographic ? orthographicSize : p.z * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
            return System.Math.Abs(p.y) <= halfH && System.Math.Abs(p.x) <= halfH * aspect;
        }

        internal static bool AnySees(Vector3 worldPoint)
        {
            foreach (Camera c in s_Enabled) if (c.Sees(worldPoint)) return true;
            return false;
        }

        private void OnEnable() { s_Enabled.Add(this); }

        private void OnDisable() { s_Enabled.Remove(this); }

        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }

        // Width / height of what it renders to, unless set.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0) return m_Aspect;
                float w = targetTexture != null ? targetTexture.width : Screen.width * rect.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height * rect.height;
                return h > 0 ? w / h : 1f;
            }
            set { m_Aspect = value; }
        }

        public void ResetAspect()
        {
            m_Aspect = -1;
        }

        // No graphics device: nothing is drawn into the target.
        public void Render() { }
    }
}
