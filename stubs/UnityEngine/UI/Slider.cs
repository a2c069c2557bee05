// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class Slider : UnityEngine.UI.Selectable
    {
        public float maxValue { get; set; }
        public float minValue { get; set; }
        public float value { get; set; }
    }
}

