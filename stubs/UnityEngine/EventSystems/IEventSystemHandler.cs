// Stand-in for UnityEngine.EventSystems (UI): marker of UI event handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}
