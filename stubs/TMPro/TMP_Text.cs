// GENERATED SKELETON (TextMesh Pro (TMPro)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace TMPro
{
    public abstract partial class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public float preferredWidth { get; set; }
        public virtual void SetText(string text) { }
        public string text { get; set; }
    }
}

