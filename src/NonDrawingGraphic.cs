/*
 * Yields an empty mesh and ignores dirty requests, so it never rebuilds or draws.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic {

    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
    }
	
	public override void SetMaterialDirty() {
		return;
	}
	
	public override void SetVerticesDirty() {
		return;
	}
}
