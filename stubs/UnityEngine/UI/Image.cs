// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class Image : UnityEngine.UI.MaskableGraphic
    {
        public float fillAmount { get; set; }
        public UnityEngine.Sprite overrideSprite { get; set; }
        public UnityEngine.Sprite sprite { get; set; }
    }
}

