/*
 * Draws a horizontal stripe whose ends fade from capColor to midColor, both tinted by the Graphic
 * color. OnPopulateMesh builds eight vertices in four columns: left edge, two inner columns and
 * right edge, each with a bottom and a top vertex. It fills the three strips between columns with
 * two triangles each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// This class draws custom stripe on a UI element using the Graphic.OnPopulateMesh method.
public class StripeImage : MaskableGraphic {

	[Range(0,1)]
	public float capSize = 0.5f; 
	public Color capColor;
    public Color midColor;

    [Serializable]
    public class Vertex {
        public Vector2 position;
        public Color color;

        public Vertex(Vector2 position, Color color) {
            this.position = position;
            this.color = color;
        }
    }

    /// <summary>
    /// Rebuilt from empty on every OnPopulateMesh. AddVertex reuses the struct v, and List.Add
    /// stores a copy of it.
    /// </summary>
    List<UIVertex> vertices= new List<UIVertex>();

    private UIVertex v;

    public void AddVertex(Vector2 position, Color c){
        v.position = position;
        v.color = c;
        vertices.Add(v);
    }

    protected override void OnPopulateMesh(VertexHelper vh) {
        vertices.Clear(); 
        vh.Clear();
        Rect r = GetPixelAdjustedRect();


        Color cap = capColor * color;
        Color mid = midColor * color;
        // Width of each fade zone. A 200-wide rect with capSize 0.5 gives 50, so the fades cover
        // 0–50 and 150–200 and the middle is solid. capSize 1 puts both inner columns at the
        // centre.
        float offset = (r.xMax-r.x)*capSize*0.5f;

        AddVertex(new Vector2(r.x, r.y), cap);
        AddVertex(new Vector2(r.x, r.yMax), cap);
        AddVertex(new Vector2(r.x+offset, r.y), mid);
        AddVertex(new Vector2(r.x+offset, r.yMax), mid);
        AddVertex(new Vector2(r.xMax-offset, r.y), mid);
        AddVertex(new Vector2(r.xMax-offset, r.yMax), mid);
        AddVertex(new Vector2(r.xMax, r.y), cap);
        AddVertex(new Vector2(r.xMax, r.yMax), cap);

        for(int i=0; i<vertices.Count; i++){
            vh.AddVert(vertices[i]);
        }

        vh.AddTriangle(0,1,2);
        vh.AddTriangle(1,3,2);
        vh.AddTriangle(3,4,2);
        vh.AddTriangle(3,5,4);
        vh.AddTriangle(5,6,4);
        vh.AddTriangle(5,7,6);
    }
}
