// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class Text : UnityEngine.UI.MaskableGraphic
    {
        public int fontSize { get; set; }
        public float lineSpacing { get; set; }
        public float preferredHeight { get; set; }
        public float preferredWidth { get; set; }
        public int resizeTextMaxSize { get; set; }
        public string text { get; set; }
    }
}

