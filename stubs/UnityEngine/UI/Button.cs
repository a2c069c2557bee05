// Stand-in for UnityEngine.UI: a button; a click invokes the listeners of onClick.
using UnityEngine.Events;
namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
