// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : UnityEngine.MonoBehaviour
    {
        protected virtual void OnDisable() { }
        protected virtual void OnEnable() { }
    }
}

