// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
    public partial class EventSystem : UnityEngine.EventSystems.UIBehaviour
    {
        public static UnityEngine.EventSystems.EventSystem current { get; set; }
        public virtual bool IsPointerOverGameObject(int a0) { return default; }
    }
}

