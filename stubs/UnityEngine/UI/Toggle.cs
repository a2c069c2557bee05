// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class Toggle : UnityEngine.UI.Selectable
    {
        public bool isOn { get; set; }
        public UnityEngine.UI.Toggle.ToggleEvent onValueChanged { get; set; }
        public partial class ToggleEvent : UnityEngine.Events.UnityEvent<bool>
        {
        
        }
    }
}

