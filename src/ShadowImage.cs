/*
 * Draws a soft drop shadow as a mesh around the graphic's rect. Each of the four corners is a fan
 * of five vertices: an inner corner point plus four outer points stepping around it. The fans are
 * joined by quads along the bottom, right and left edges. Alpha runs from a fraction of the
 * graphic's alpha at the rect edge down to zero on the outer points. Triangle indices are hard
 * coded, so they depend on the exact order and number of AddVertex calls in OnPopulateMesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShadowImage : MaskableGraphic
{
    [Serializable]
    public class Vertex
    {
        public Vector2 position;

        public Vertex(Vector2 position)
        {
            this.position = position;
        }
    }

    /// <summary>
    /// A scratch vertex. UIVertex is a struct, so each Add stores a copy and reusing it is
    /// harmless.
    /// </summary>
    UIVertex v;

    public float shadowSize = 2;

    public Vector2 shadowOffset = Vector2.zero;

    List<UIVertex> vertices = new List<UIVertex>();

    public void AddVertex(Vector2 position, Color c)
    {
        // shadowOffset moves every vertex, which shifts the whole shadow as one piece.
        v.position = position + shadowOffset;
        v.color = c;
        vertices.Add(v);
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // The vertex list is rebuilt from scratch on each repopulate, so indices always start at
        // 0.
        vertices.Clear();
        vh.Clear();

        // Alpha levels: the outer points are 0, shadowEnd is 30% and border is 70% of the
        // graphic's alpha. With an alpha of 1 these are 0, 0.3 and 0.7.
        Color shadowStart = color; shadowStart.a = 0;
        Color shadowEnd = color; shadowEnd.a = color.a * .3f;
        Color border = color; border.a = color.a * .7f;

        Rect r = GetPixelAdjustedRect();
        // The left corners use half of shadowSize as their reach, and the right corners use the
        // full size. With shadowSize 2 they reach 1 and 2 units.
        float shadowCornerSize = shadowSize * .5f;

        //bottom left corner
        AddVertex(new Vector2(r.x, r.y), border);
        AddVertex(new Vector2(r.x + shadowCornerSize, r.y - shadowSize), shadowStart);
        AddVertex(new Vector2(r.x - shadowCornerSize * .4f, r.y - shadowSize * .8f), shadowStart);
        AddVertex(new Vector2(r.x - shadowCornerSize * .8f, r.y - shadowSize * .4f), shadowStart);
        AddVertex(new Vector2(r.x - shadowCornerSize, r.y), shadowStart);

        //bottom right corner
        AddVertex(new Vector2(r.xMax, r.y), color);
        AddVertex(new Vector2(r.xMax, r.y - shadowSize), shadowStart);
        AddVertex(new Vector2(r.xMax + shadowSize * .4f, r.y - shadowSize * .8f), shadowStart);
        AddVertex(new Vector2(r.xMax + shadowSize * .8f, r.y - shadowSize * .4f), shadowStart);
        AddVertex(new Vector2(r.xMax + shadowSize, r.y), shadowStart);

        //top right corner
        AddVertex(new Vector2(r.xMax, r.yMax - shadowSize), border);
        // The top corners are centred shadowSize below yMax. Their outer points rise back up to
        // yMax at most: yMax, then yMax-0.2s, yMax-0.6s and yMax-s.
        AddVertex(new Vector2(r.xMax, r.yMax + shadowSize - shadowSize), shadowStart);
        AddVertex(new Vector2(r.xMax + shadowSize * .4f, r.yMax + shadowSize * .8f - shadowSize), shadowStart);
        AddVertex(new Vector2(r.xMax + shadowSize * .8f, r.yMax + shadowSize * .4f - shadowSize), shadowStart);
        AddVertex(new Vector2(r.xMax + shadowSize, r.yMax - shadowSize), shadowStart);

        //top left corner
        AddVertex(new Vector2(r.x, r.yMax - shadowSize), shadowEnd);
        AddVertex(new Vector2(r.x, r.yMax + shadowCornerSize - shadowSize), shadowStart);
        AddVertex(new Vector2(r.x - shadowCornerSize * .4f, r.yMax + shadowCornerSize * .8f - shadowSize), shadowStart);
        AddVertex(new Vector2(r.x - shadowCornerSize * .8f, r.yMax + shadowCornerSize * .4f - shadowSize), shadowStart);
        AddVertex(new Vector2(r.x - shadowCornerSize, r.yMax -shadowSize), shadowStart);

        for (int x = 0; x < vertices.Count; ++x)
        {
            vh.AddVert(vertices[x]);

        }

        // Each corner becomes three triangles fanning from its first vertex (off+0) through
        // consecutive outer points. The offsets 0, 5, 10 and 15 match the five-vertex blocks.
        vh.AddTriangle(0, 2, 1);
        vh.AddTriangle(0, 3, 2);
        vh.AddTriangle(0, 4, 3);

        int off = 5;
        vh.AddTriangle(off + 0, off + 2, off + 1);
        vh.AddTriangle(off + 0, off + 3, off + 2);
        vh.AddTriangle(off + 0, off + 4, off + 3);

        off = 10;
        vh.AddTriangle(off + 0, off + 2, off + 1);
        vh.AddTriangle(off + 0, off + 3, off + 2);
        vh.AddTriangle(off + 0, off + 4, off + 3);

        off = 15;
        vh.AddTriangle(off + 0, off + 2, off + 1);
        vh.AddTriangle(off + 0, off + 3, off + 2);
        vh.AddTriangle(off + 0, off + 4, off + 3);

        //quads
        vh.AddTriangle(0, 5, 1);
        vh.AddTriangle(1, 5, 6);

        vh.AddTriangle(5, 9, 10);
        vh.AddTriangle(9, 14, 10);

        vh.AddTriangle(15, 19, 0);
        vh.AddTriangle(19, 0, 4);
    }
}
