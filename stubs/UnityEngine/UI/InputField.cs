// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class InputField : UnityEngine.UI.Selectable
    {
        public static bool operator !(UnityEngine.UI.InputField a0) { return default; }
        public UnityEngine.UI.InputField.OnChangeEvent onValueChanged { get; set; }
        public string text { get; set; }
        public partial class OnChangeEvent : UnityEngine.Events.UnityEvent<string>
        {
        
        }
    }
}

