// Stand-in for UnityEngine.UI: layout size overrides of a UI element (-1 = not set).
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredHeight { get; set; } = -1;
    }
}
