// Stand-in for UnityEngine.EventSystems (UI): drag handler interface.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
