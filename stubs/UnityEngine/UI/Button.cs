// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class Button : UnityEngine.UI.Selectable
    {
        public UnityEngine.UI.Button.ButtonClickedEvent onClick { get; set; }
        public partial class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        
        }
    }
}

