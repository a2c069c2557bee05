// Stand-in for UnityEngine.Events (CoreModule): the runtime listener list behind every UnityEvent.
using System;
using System.Collections.Generic;
namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        // A copy, so listeners added or removed while the event runs take effect on the next Invoke.
        protected Delegate[] GetCalls()
        {
            return m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }
}
