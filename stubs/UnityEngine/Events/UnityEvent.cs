// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Events
{
    public partial class UnityEvent : UnityEngine.Events.UnityEventBase
    {
        public virtual void AddListener(UnityEngine.Events.UnityAction call) { }
        public virtual void Invoke() { }
        public virtual void RemoveAllListeners() { }
        public virtual void RemoveListener(UnityEngine.Events.UnityAction call) { }
    }

    public partial class UnityEvent<T> : UnityEngine.Events.UnityEventBase
    {
        public virtual void AddListener(UnityEngine.Events.UnityAction<T> call) { }
        public virtual void RemoveListener(UnityEngine.Events.UnityAction<T> call) { }
    }
}

