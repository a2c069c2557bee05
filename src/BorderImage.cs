/*
 * Draws a hollow rectangular frame in a single color. OnPopulateMesh places four outer corners on
 * the pixel-adjusted rect and four inner corners inset by borderWidth. It joins them with eight
 * triangles that form the top, right, bottom and left bands, so the middle has no geometry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// This class draws custom border on a UI element using the Graphic.OnPopulateMesh method.
// Use "borderWidth" to set the border width.
public class BorderImage : MaskableGraphic {

	/// <summary>
	/// The inset is in the rect's local units. For example, a 100x50 rect with 2 leaves an inner
	/// hole of 96x46.
	/// </summary>
	public float borderWidth = 2f;

    [Serializable]
    public class Vertex {
        public Vector2 position;

        public Vertex(Vector2 position) {
            this.position = position;
        }
    }

	private UIVertex m_v0;
	private UIVertex m_v1;
    private UIVertex m_v2;
    private UIVertex m_v3;
	private UIVertex m_v4;
	private UIVertex m_v5;
    private UIVertex m_v6;
    private UIVertex m_v7;

    /// <summary>
    /// Vertex indices follow the AddVert order: 0, 1, 5 and 7 are the outer top-left, top-right,
    /// bottom-right and bottom-left corners, and 2, 3, 4 and 6 are the matching inner corners. Each
    /// band is the quad between an outer edge and its inner edge, split into two triangles.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
        Rect r = GetPixelAdjustedRect();

        m_v0.position = new Vector2(r.x, r.yMax);
        m_v1.position = new Vector2(r.xMax, r.yMax);
		m_v5.position = new Vector2(r.xMax, r.y);
		m_v7.position = new Vector2(r.x, r.y);
		m_v2.position = new Vector2(r.x+borderWidth, r.yMax-borderWidth);
		m_v3.position = new Vector2(r.xMax-borderWidth, r.yMax-borderWidth);
		m_v4.position = new Vector2(r.xMax-borderWidth, r.y+borderWidth);
		m_v6.position = new Vector2(r.x+borderWidth, r.y+borderWidth);
		m_v0.color = color;
		m_v1.color = color;
		m_v2.color = color;
		m_v3.color = color;
		m_v4.color = color;
		m_v5.color = color;
		m_v6.color = color;
		m_v7.color = color;

        vh.AddVert(m_v0);
        vh.AddVert(m_v1);
        vh.AddVert(m_v2);
        vh.AddVert(m_v3);
        vh.AddVert(m_v4);
        vh.AddVert(m_v5);
        vh.AddVert(m_v6);
        vh.AddVert(m_v7);
		vh.AddTriangle(1, 3, 0);
		vh.AddTriangle(2, 0, 3);
		vh.AddTriangle(5, 4, 1);
		vh.AddTriangle(3, 1, 4);
		vh.AddTriangle(4, 5, 7);
		vh.AddTriangle(7, 6, 4);
		vh.AddTriangle(0, 6, 7);
		vh.AddTriangle(2, 6, 0);
    }
}
