// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Destroyed || !m_Awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.Enable(this); else Engine.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
