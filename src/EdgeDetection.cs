/*
 * Finds a mesh's edges and picks out those on the silhouette for a given direction. GetMeshEdges
 * collects unique edges from each triangle, matching endpoints by position within a
 * squared-distance tolerance rather than by vertex index. GetSilhouetteEdges then finds the
 * triangles sharing each edge and sums the signs of their normals against forwardDir. It keeps the
 * edge when the two signs cancel, or when a lone triangle faces away. Edges shared by more than
 * two triangles are logged and collected in errorEdges, which each call clears first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MeshEdge
{
	/// <summary>
	/// Compared against squared distance, so points within about 0.00316 units count as equal.
	/// </summary>
	public static float accuracy = 0.00001f;
	public int vertexIDA;
	public int vertexIDB;
	public Vector3 A;
	public Vector3 B;
	
	/// <summary>
	/// Both key and value are the index of a triangle's first entry in the triangle array.
	/// </summary>
	public Dictionary<int, int> connectingTriangles = new Dictionary<int, int>();

	public MeshEdge(Vector3 v1, Vector3 v2)
	{
		A = v1;
		B = v2;
	}

	public bool Compare(Vector3 v1, Vector3 v2)
	{
		int c = 0;
		
		if(Vector3.SqrMagnitude(v1 - A) < accuracy)
			c++;
		if(Vector3.SqrMagnitude(v1 - B) < accuracy)
			c++;
		if(Vector3.SqrMagnitude(v2 - A) < accuracy)
			c++;
		if(Vector3.SqrMagnitude(v2 - B) < accuracy)
			c++;
		
		// Two hits mean both endpoints match in either order, so (B, A) matches (A, B).
		if(c >= 2)
			return true;
		
		return false;
	}

	public bool IsConnected(MeshEdge e)
	{
		if(Vector3.SqrMagnitude(A - e.A) < accuracy)
			return true;
		if(Vector3.SqrMagnitude(A - e.B) < accuracy)
			return true;
		
		if(Vector3.SqrMagnitude(B - e.A) < accuracy)
			return true;
		if(Vector3.SqrMagnitude(B - e.B) < accuracy)
			return true;
		
		return false;
	}
	
	public bool IsConnected(MeshEdge e, out bool first)
	{
		// first is true when the shared point is this edge's A end and false when it is B. It is
		// also left false when nothing matches.
		first = true;
		if(Vector3.SqrMagnitude(A - e.A) < accuracy)
			return true;
		if(Vector3.SqrMagnitude(A - e.B) < accuracy)
			return true;
		first = false;
		if(Vector3.SqrMagnitude(B - e.A) < accuracy)
			return true;
		if(Vector3.SqrMagnitude(B - e.B) < accuracy)
			return true;
		
		return false;
	}
}

public class EdgeDetection
{
	
	public static List<MeshEdge> errorEdges = new List<MeshEdge>();

	public static List<MeshEdge> GetSilhouetteEdges(Mesh mesh, Vector3 forwardDir)
	{
		List<MeshEdge> edges = GetMeshEdges(mesh);
		List<MeshEdge> retEdges = new List<MeshEdge>();
		
		Vector3[] verts = mesh.vertices;
		int[] tris = mesh.triangles;
		
		Vector3 dir;
		
		int s = 0;
		int ind = 0;
		
		errorEdges.Clear();
		
		for (int j = 0; j < edges.Count; j++)
		{
			// Tests every triangle against every edge, so the cost grows with edge count times
			// triangle count.
			for (int i = 0; i < tris.GetLength(0); i += 3)
			{
				if (edges[j].Compare(verts[tris[i]], verts[tris[i+1]]))
				{
					if (!edges[j].connectingTriangles.ContainsValue(i))
						edges[j].connectingTriangles.Add(i, i);
				}
				else if (edges[j].Compare(verts[tris[i+1]], verts[tris[i+2]]))
				{
					if (!edges[j].connectingTriangles.ContainsValue(i))
						edges[j].connectingTriangles.Add(i, i);
				}
				else if (edges[j].Compare(verts[tris[i+2]], verts[tris[i]]))
				{
					if (!edges[j].connectingTriangles.ContainsValue(i))
						edges[j].connectingTriangles.Add(i, i);
				}
			}
			
			List<int> values = new List<int>();
			
			foreach (KeyValuePair<int, int> item in edges[j].connectingTriangles)
			{
				values.Add(item.Value);
			}
			
			if (values.Count > 2)
			{
				Debug.LogError("connecting triangles > 2");
				errorEdges.Add(edges[j]);
			}
			
			int id1 = -1;
			int id2 = -1;
			
			if (values.Count > 0)
				id1 = values[0];
			
			if (values.Count > 1)
				id2 = values[1];
			
			s = 0;
			ind = id1;
			
			dir = verts[tris[ind+1]] - verts[tris[ind]];
			Vector3 dir2 = verts[tris[ind+2]] - verts[tris[ind]];
			
			Vector3 normal = Vector3.Cross(dir, dir2).normalized;
			s += (int)Mathf.Sign(Vector3.Dot(forwardDir, normal));
			
			if (id2 >= 0)
			{
				ind = id2;
				
				dir = verts[tris[ind+1]] - verts[tris[ind]];
				dir2 = verts[tris[ind+2]] - verts[tris[ind]];
				
				normal = Vector3.Cross(dir, dir2).normalized;
				s += (int)Mathf.Sign(Vector3.Dot(forwardDir, normal));
			}
			
			// With two triangles, opposite facings sum to 0 and are kept, while both away (-2) or
			// both toward (2) are dropped. A lone boundary triangle is kept only when it faces
			// away (s = -1). Mathf.Sign returns 1 for zero, so a perpendicular triangle counts as
			// facing toward.
			if (Mathf.Abs(s) == 0  || s == -1)
				retEdges.Add(edges[j]);
			
		}
		
		return retEdges;
	}
	
	public static List<MeshEdge> GetMeshEdges(Mesh mesh)
	{
		List<MeshEdge> retEdges = new List<MeshEdge>();
		
		Vector3[] verts = mesh.vertices;
		int[] tris = mesh.triangles;
		
		MeshEdge me;
		
		for (int i = 0; i < tris.GetLength(0); i += 3)
		{
			me = new MeshEdge(verts[tris[i]], verts[tris[i+1]]);
			AddEdge(retEdges, me);
			me = new MeshEdge(verts[tris[i+1]], verts[tris[i+2]]);
			AddEdge(retEdges, me);
			me = new MeshEdge(verts[tris[i+2]], verts[tris[i]]);
			AddEdge(retEdges, me);
		}
		return retEdges;
	}

	/// <summary>
	/// Drops an edge already present in either direction. The linear search makes building all
	/// edges quadratic in triangle count.
	/// </summary>
	public static void AddEdge(List<MeshEdge> edgeList, MeshEdge e)
	{   
		bool r = true;
		
		for (int i = 0; i < edgeList.Count; i++)
		{
			if (edgeList[i].Compare(e.A, e.B))
			{
				r = false;
				break;
			}
		}
		
		if (r)
		{
			edgeList.Add(e);
		}    
	}
}
