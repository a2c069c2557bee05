// Stand-in for UnityEngine.EventSystems (UI): data passed to UI event handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
}
