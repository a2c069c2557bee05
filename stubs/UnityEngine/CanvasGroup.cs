// Stand-in for UnityEngine.CanvasGroup (UIModule): group alpha and raycast blocking of a UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value < 0 ? 0 : value > 1 ? 1 : value; }
        }

        public bool blocksRaycasts { get; set; } = true;
    }
}
