// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public abstract partial class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        public UnityEngine.Color color { get; set; }
        public virtual UnityEngine.Rect GetPixelAdjustedRect() { return default; }
        public virtual UnityEngine.Texture mainTexture { get; set; }
        protected virtual void OnPopulateMesh(UnityEngine.UI.VertexHelper vh) { }
        public UnityEngine.RectTransform rectTransform { get; set; }
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
    }
}

