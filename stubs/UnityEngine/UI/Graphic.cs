// Stand-in for UnityEngine.UI: a drawable UI element; its mesh is rebuilt by Canvas.ForceUpdateCanvases when dirty.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> s_Dirty = new List<Graphic>();
        private Color m_Color = Color.white;
        private static readonly VertexHelper s_VertexHelper = new VertexHelper();

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        /// <summary>
        /// The rect is returned unrounded; Unity snaps it to whole pixels when the canvas is pixel
        /// perfect.
        /// </summary>
        public Rect GetPixelAdjustedRect()
        {
            RectTransform rt = rectTransform;
            return rt != null ? rt.rect : new Rect(0, 0, 0, 0);
        }

        public virtual void SetVerticesDirty()
        {
            MarkDirty();
        }

        public virtual void SetMaterialDirty()
        {
            MarkDirty();
        }

        private void MarkDirty()
        {
            if (gameObject != null && IsActive() && !s_Dirty.Contains(this)) s_Dirty.Add(this);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        protected override void OnDisable()
        {
            s_Dirty.Remove(this);
            base.OnDisable();
        }

        // The default mesh: one quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            vh.Clear();
            AddCorner(vh, r.xMin, r.yMin);
            AddCorner(vh, r.xMin, r.yMax);
            AddCorner(vh, r.xMax, r.yMax);
            AddCorner(vh, r.xMax, r.yMin);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// Corners get no UVs, unlike Unity's default quad, which gives them UVs from 0 to 1.
        /// </summary>
        private void AddCorner(VertexHelper vh, float x, float y)
        {
            UIVertex v = new UIVertex();
            v.position = new Vector3(x, y, 0);
            v.color = color;
            vh.AddVert(v);
        }

        internal static void RebuildDirty()
        {
            Graphic[] dirty = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (Graphic g in dirty)
            {
                if (g == null || !g.IsActive()) continue;
                try
                {
                    s_VertexHelper.Clear();
                    // The filled mesh stays in the shared helper and reaches no renderer, where
                    // Unity hands it to the CanvasRenderer.
                    g.OnPopulateMesh(s_VertexHelper);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
