// Stand-in for UnityEngine.UI: a scroll view; keeps its content, scroll settings, velocity and position.
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic
        }

        private float m_VerticalNormalizedPosition = 1f;

        public RectTransform content { get; set; }
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }

        // 1 is the top, 0 the bottom.
        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value < 0 ? 0 : value > 1 ? 1 : value; }
        }
    }
}
