/*
 * Draws the rect as a quad with a separate tint per corner, each being the Graphic color
 * multiplied by the matching public Vertex color. The colors are blended across two triangles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VertexImage : MaskableGraphic {

    [Serializable]
    public class Vertex{
        public Vector2 position;
        public Color color;

        public Vertex(Vector2 position, Color color){
            this.position = position;
            this.color = color;
        }
    }

	public Vertex vertexBottomLeft = new Vertex(new Vector2(-1, -1), Color.white);
	public Vertex vertexBottomRight = new Vertex(new Vector2(1, -1), Color.white);
	public Vertex vertexTopRight = new Vertex(new Vector2(1, 1), Color.white);
	public Vertex vertexTopLeft = new Vertex(new Vector2(-1, 1), Color.white);

	private UIVertex m_v0;
	private UIVertex m_v1;
    private UIVertex m_v2;
    private UIVertex m_v3;

	/// <summary>
	/// Lerps v1→v2 and v4→v3 by pos.x, then lerps between those two results by pos.y. For example,
	/// pos (0.5, 0.5) gives the mean of the four points.
	/// </summary>
	private Vector2 BilinearInterpolate(Vector2 pos, Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4) 
	{
		Vector2 a = v1+(v2-v1)*pos.x;
		Vector2 b = v4+(v3-v4)*pos.x;
		return a+(b-a)*pos.y;
	}

    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
        Rect r = GetPixelAdjustedRect();

        m_v0.position = new Vector2(r.x, r.yMax);
        m_v1.position = new Vector2(r.xMax, r.yMax);
		m_v2.position = new Vector2(r.xMax, r.y);
		m_v3.position = new Vector2(r.x, r.y);
		m_v0.color = color * vertexTopLeft.color;
		m_v1.color = color * vertexTopRight.color;
		m_v2.color = color * vertexBottomRight.color;
		m_v3.color = color * vertexBottomLeft.color;

        vh.AddVert(m_v0);
        vh.AddVert(m_v1);
        vh.AddVert(m_v2);
        vh.AddVert(m_v3);
		// Both triangles share the diagonal from top-right to bottom-left, so the corner colors
		// blend along that split.
		vh.AddTriangle(1, 3, 0);
		vh.AddTriangle(2, 1, 3);
    }
}
