// GENERATED SKELETON (UnityEngine.UIModule? (UnityEngine.TextRenderingModule)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct UIVertex
    {
        public UnityEngine.Color32 color;
        public UnityEngine.Vector3 position;
    }
}

