/*
 * Builds tire-mark trails as a ribbon mesh of vertex pairs that follows the Follow transform.
 * StartTireMarks takes the next of three pooled DynamicMesh objects in turn, so a fourth trail
 * clears and reuses the first. While active, LateUpdate moves this object onto the target, appends
 * a vertex pair each time the target has moved at least 2 units and keeps the newest pair under
 * the wheel. EndTireMarks makes the last pair transparent so the trail fades out.
 */
using UnityEngine;
using System.Collections.Generic;

public class TireMarkGeneratorEx : MonoBehaviour
{
	public Transform Follow { get; set; }

	public GameObject tiremarkPrefab;
	[HideInInspector]
	public Color tireColor = Color.black;
	[HideInInspector]
	public float tireWidth = 0.3f;

	private DynamicMesh mesh;
	// Offset constant
	private float offset = 0.1f;
	// Squared world distance between two vertices
	private float distanceThreshold = 4f;

	private float airTimer;

	private float velocityThreshold = 0.35f;
	private bool tireMarksActive;
	private bool carLanded;
	private Vector3 prevPosition = Vector3.zero;
	private List<Vector3> vertexPositions = new List<Vector3>(128);

	private void Start()
	{
		transform.position = Vector3.zero;
		InitPool();
	}

	private int poolSize = 3;
	List<DynamicMesh> meshPool = new List<DynamicMesh>();

	public void InitPool()
	{
		for (int i = 0; i < poolSize; i++)
		{
			GameObject go = (GameObject)Instantiate(tiremarkPrefab);
			DynamicMesh dynMesh = go.GetComponent<DynamicMesh>();
			meshPool.Add(dynMesh);
			go.SetActive(false);
			// Pooled meshes become siblings of this object, so they stay put while this object
			// moves with the wheel each frame.
			go.transform.parent = transform.parent;
		}
	}

	private int currentPoolID = 0;

	public DynamicMesh GetNextMesh()
	{
		DynamicMesh dm = meshPool[currentPoolID];
		currentPoolID ++;

		if (currentPoolID >= meshPool.Count)
		{
			currentPoolID = 0;
		}
		dm.Clear();
		dm.gameObject.SetActive(true);

		return dm;
	}

	public void OnDestroy()
	{
		ClearTiremarks();
	}

	private float alpha = 1f;

	public void SetAlpha(float a)
	{
		alpha = a;
	}

	public void ClearTiremarks()
	{
		for (int i = 0; i < meshPool.Count; i ++)
		{
			if (meshPool[i] != null)
			{
				meshPool[i].gameObject.SetActive(false);
			}
		}
		mesh = null;
		tireMarksActive = false;
	}

	public Transform root;

	public void StartTireMarks()
	{
		mesh = GetNextMesh();

		tireMarksActive = true;
		// The first pair is added with alpha 0 and no triangles, so each trail fades in from its
		// start.
		AddLinePosition(Follow.position, false);
		carLanded = false;
	}

	private Vector3 tireRight = Vector3.zero;

	public void AddTireMarks()
	{
		Vector3 cp = Follow.position;
		var dist = (prevPosition - cp).sqrMagnitude;
		// The test is on squared distance; moving 1.5 units gives 2.25, below 4, so no pair is
		// added.
		if (dist >= distanceThreshold)
		{
			AddLinePosition(cp, true);
			prevPosition = cp;
		}
	}

	public void EndTireMarks()
	{
		// soft  ending tire marks:
		if (mesh != null && tireMarksActive)
		{
			// Needs at least two vertices; both vertices of the final pair get alpha 0.
			var lastVertIndex = mesh.vertices.Count;
			Color endColor = mesh.colors[lastVertIndex - 2];
			endColor.a = 0f;
			mesh.colors[lastVertIndex - 2] = endColor;
			mesh.colors[lastVertIndex - 1] = endColor;
			mesh.colorsDirty = true;
			vertexPositions.Clear();
		}
		tireMarksActive = false;
	}

	public void CreateStart()
	{
	}

	/// <summary>
	/// Each call adds one left/right vertex pair; with addQuad two triangles join it to the
	/// previous pair, for example indices 2,3,4 and 3,4,5 when the count reaches 6.
	/// </summary>
	public void AddLinePosition(Vector3 pos, bool addQuad = false)
	{
		vertexPositions.Add(pos);

		mesh.vertices.Add(pos - tireRight);
		mesh.vertices.Add(pos + tireRight);
		mesh.verticesDirty = true;

		Color endColor = tireColor;
		if (!addQuad)
		{
			endColor.a = 0f;
		}

		mesh.colors.Add(endColor);
		mesh.colors.Add(endColor);
		mesh.colorsDirty = true;

		if (addQuad)
		{
			int vertProgress = mesh.vertices.Count;
			mesh.indices.Add(vertProgress - 4);
			mesh.indices.Add(vertProgress - 3);
			mesh.indices.Add(vertProgress - 2);
			mesh.indices.Add(vertProgress - 3);
			mesh.indices.Add(vertProgress - 2);
			mesh.indices.Add(vertProgress - 1);
			mesh.trianglesDirty = true;

			// With three or more pairs, the previous pair is rebuilt across the travel direction
			// (vertex count-5 to count-1) so the ribbon width stays perpendicular to the path.
			if (mesh.vertices.Count >= 6)
			{
				Vector3 dir = (mesh.vertices[vertProgress - 1] - mesh.vertices[vertProgress - 5]).normalized;
				Vector3 right = Vector3.Cross(dir, Vector3.up) * tireWidth;

				mesh.vertices[vertProgress - 3] = vertexPositions[vertexPositions.Count - 2] - right;
				mesh.vertices[vertProgress - 4] = vertexPositions[vertexPositions.Count - 2] + right;
			}
		}
	}

	public void UpdateLinePosition(Vector3 pos)
	{
		int lastVertIndex = mesh.vertices.Count;

		mesh.vertices[lastVertIndex - 2] = pos - tireRight;
		mesh.vertices[lastVertIndex - 1] = pos + tireRight;
		mesh.verticesDirty = true;
	}

	public void UpdateTireMarkMesh()
	{
		// Keeps the newest pair 0.35 units below this object, which LateUpdate has just placed on
		// the target.
		UpdateLinePosition(transform.position - Vector3.up * 0.35f);
	}

	public void OnCarLanded(float time)
	{
		// time is scaled by 0.4 and capped at 0.5, so carLanded is only set when time exceeds 0.5;
		// for example time 1 gives 0.4.
		airTimer = Mathf.Clamp(time * 0.4f, 0f, 0.5f);
		if (airTimer > 0.2f)
		{
			carLanded = true;
		}
	}

	void LateUpdate()
	{
		if (!tireMarksActive)
		{
			return;
		}

		transform.position = Follow.transform.position;
		tireRight = transform.right * tireWidth;

		AddTireMarks();
		UpdateTireMarkMesh();
	}
}
