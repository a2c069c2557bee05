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

        // What Instantiate keeps of a copied event: the editor's calls to components of the copied object, pointed at their copies.
        internal void CopyCallsInto(UnityEventBase copy, Func<Object, Object> inCopy)
        {
            foreach (Delegate call in m_Calls)
            {
                Object target = call.Target as Object, mapped = target != null ? inCopy(target) : null;
                if (mapped != null) copy.m_Calls.Add(Delegate.CreateDelegate(call.GetType(), mapped, call.Method));
            }
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }
}
