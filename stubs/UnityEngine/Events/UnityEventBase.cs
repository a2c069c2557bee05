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

        // The copy an instance gets: the editor's listeners (a method of a component of the copied objects that had not
        // woken yet) call that component's copy; listeners added while the game runs stay behind, as in Unity.
        internal UnityEventBase CopyFor(System.Func<Object, Object> copyOf)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate call in m_Calls)
            {
                Component target = call.Target as Component;
                Object to = target != null && !target.m_Awoken ? copyOf(target) : null;
                if (to != null && to != target) copy.m_Calls.Add(Delegate.CreateDelegate(call.GetType(), to, call.Method));
            }
            return copy;
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }
}
