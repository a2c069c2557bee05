/*
 * Maps triangles of this object's MeshCollider mesh to surface-type numbers and exposes them
 * through the static Shared instance. Awake builds a per-triangle array from the paired triangles
 * and trackType lists; GetTrackType reads it in constant time, and GetTrackData turns a number
 * into the container's TrackData.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackProperties : MonoBehaviour
{
	public TrackType defaultTrackType;

	public TrackDataContainer trackDataContainer;

	//extracting this for shared access, information is managed in unitiy inspector
	public List<int> triangles = new List<int>();
	public List<int> trackType = new List<int>();

	public TrackType defaultRoadType = TrackType.ASPHALT;

	public static TrackProperties Shared = null;

	public void Awake()
	{
		Shared = this;
		InitFastAccess();
	}

	private int[] fastAccess;

	private void InitFastAccess()
	{
		var meshFilter = GetComponent<MeshCollider>();
		int[] realTriangles = meshFilter.sharedMesh.triangles;

		int size = (realTriangles.Length / 3);
		fastAccess = new int[size];

		for (int i = 0; i < fastAccess.Length; i++)
		{
			fastAccess[i] = 0;
		}

		int numTriangles = triangles.Count;

		// triangles[i] pairs with trackType[i], so trackType must be at least as long;
		// out-of-range triangle numbers are skipped and unlisted triangles keep 0.
		for (int i = 0; i < numTriangles; i++)
		{
			int triangleNumberForTrackInfo = triangles[i];
			if (triangleNumberForTrackInfo >= 0 && triangleNumberForTrackInfo < fastAccess.Length)
				fastAccess[triangleNumberForTrackInfo] = trackType[i];
		}

	}

	public int GetTrackType(int triangle)
	{
		// Any triangle outside the mesh, such as -1, falls back to type 0.
		if (triangle >= 0 && fastAccess.Length > triangle)
		{
			return fastAccess[triangle];
		}
		return 0;
	}

	public TrackData GetTrackData(int t)
	{
		return trackDataContainer.trackData[t];
	}
}
