// Stand-in for UnityEngine.EventSystems (UI): the enabled EventSystems; no pointer device is present.
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        // No pointer is ever over the UI: there is no touch screen or mouse.
        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
