using UnityEngine;
using System.Collections.Generic;

public class WireFrameGenerator : MonoBehaviour
{

    // or any other Game Object with mesh component
    public GameObject targetObject;

    // Use this for initialization
    void Start()
    {

        // Combines every child MeshRenderer of the target into a single world-space mesh.
        Mesh m = GetMesh(targetObject);

        CreateLine(m);
    }

    /// <summary>
    /// Create a Wireframe for Mesh m
    /// </summary>
    /// <param name="m"></param>
	void CreateLine(Mesh m)
    {
        GameObject go = new GameObject();
        go.transform.parent = transform;
        // Add the line renderer
        LineRenderer lines = go.AddComponent<LineRenderer>();
        lines.numCornerVertices = 1;
        lines.useWorldSpace = false;
        // need world to local
        Vector3[] points = m.vertices;
        // Vertices come back in world space; this converts them into the line object's local space
        // because useWorldSpace is off.
        Matrix4x4 worldToLocal = go.transform.worldToLocalMatrix;
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = worldToLocal.MultiplyPoint(points[i]);
        }

        // assgin the array of points to the line renderer
        lines.numPositions = points.Length;
        lines.SetPositions(points);

    }
    // Update is called once per frame
    void Update()
    {

    }


    public Mesh GetMesh(GameObject root)
    {
        MeshRenderer[] meshRenderers = root.GetComponentsInChildren<MeshRenderer>();
        List<Vector3> combinedVertices = new List<Vector3>();
        List<int> combinedIndices = new List<int>();
        int currentIndex = 0;
        for (int m = 0; m < meshRenderers.GetLength(0); m++)
        {
            // Each MeshRenderer needs a MeshFilter with a shared mesh on the same object.
            Vector3[] vertices = meshRenderers[m].GetComponent<MeshFilter>().sharedMesh.vertices;
            int[] triangles = meshRenderers[m].GetComponent<MeshFilter>().sharedMesh.triangles;
            Matrix4x4 meshToWorld = meshRenderers[m].localToWorldMatrix;

            for (int i = 0; i < vertices.GetLength(0); i++)
            {
                combinedVertices.Add(meshToWorld.MultiplyPoint(vertices[i]));
            }
            for (int i = 0; i < triangles.GetLength(0); i++)
            {
                // Offsets indices by the vertices already added, e.g. second mesh index 0 becomes
                // 24 after a 24-vertex first mesh.
                combinedIndices.Add(triangles[i] + currentIndex);
            }
            currentIndex += vertices.GetLength(0);
        }

        Mesh newMesh = new Mesh();
        // Large combined meshes may exceed the default 16-bit index limit of 65535 vertices.
        newMesh.SetVertices(combinedVertices);
        newMesh.SetTriangles(combinedIndices, 0);
        return newMesh;

    }
}
