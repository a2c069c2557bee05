/*
 * Holds scene-wide references in a static Instance. On Awake it gathers Checkpoint components from
 * CheckpointsRoot's direct children and builds spawn positions along DefaultSpline. Spawn points
 * run backward from the spline's end in rows of two, one on each side, and each faces along the
 * spline direction.
 */
using UnityEngine;
using System.Collections.Generic;
using FastShadowReceiver;

public class SceneReferences : UnityEngine.MonoBehaviour {

	public static SceneReferences Instance;

	public Transform SpawnPoints;
	public Transform CheckpointsRoot;
	public Transform CheatpointsRoot;
	public Spline DefaultSpline;
	public Transform Splines;
	public BinaryMeshTree MeshTree;
	public Transform MeshTransform;
	public Transform CarShadowLight;
	public Transform NetworkZone;
	public Material ghostMaterial;
	public Material propMaterial;
	public Transform CameraSplines;
	public Shader propShader;
	public Color minimapColor;
	public bool autoRotateMinimap = false;
	public float minimapAngle = 0;

	/// <summary>
	/// 32 generated points, which makes 16 rows of two.
	/// </summary>
	private int spawnPointCount = 4 * 8;

	public List<Checkpoint> Checkpoints = new List<Checkpoint>();
	public List<Vector3> spawnPoints = new List<Vector3>();
	public List<Quaternion> spawnDirections = new List<Quaternion>();

	void Awake(){
		Instance = this;

		Checkpoints.Clear();
		foreach (Transform child in CheckpointsRoot){
			var cp = child.GetComponent<Checkpoint>();
			if(cp != null){
				Checkpoints.Add(cp);
			}
		}
		GenerateSpawnPoints();
	}

	/// <summary>
	/// Reads the child transforms of SpawnPoints, not the generated spawnPoints list.
	/// </summary>
	public Vector3 GetSpawnPosition(int index)
	{
		return SpawnPoints.GetChild(index).position;
	}

	public int GetSpawnCount()
	{
		return SpawnPoints.childCount;
	}

	public Quaternion GetSpawnOrientation(int index)
	{
		return SpawnPoints.GetChild(index).rotation;
	}

	public void GenerateSpawnPoints(){
		spawnPoints.Clear();
		float width = 8;
		int pointDivider = (int)(width/DefaultSpline.PointInterval);

		DefaultSpline.CalculateLength();
		float l = DefaultSpline.length;
		float m = width/l;
		float q = 10/l;
		float fakeSpace = 4;

		for(int i=0; i< spawnPointCount; i++){
			// Treating the spline parameter as proportional to length, each row sits 8 units
			// behind the previous one and the first row sits 10 units before the end. For example,
			// on a 200-unit spline, i = 4 gives t = 0.04*2 + 0.05 = 0.13, sampled at 0.87.
			// Clamping keeps rows on the spline when it is short.
			float t = m * (int)(i/2) + q;
			float signMod = 1;
			// Even indices go 4 units to the negative cross side and odd ones to the positive
			// side.
			if(i % 2 == 0){
				signMod = -1;
			}
			float tSpline = Mathf.Clamp01(1 - t);

			var p = DefaultSpline.GetPoint(tSpline);

			Quaternion orientation = Quaternion.LookRotation(p.dir, Vector3.up);

			var axisY = Vector3.Cross(p.dir, Vector3.up);
			Vector3 point = p.pos + axisY * fakeSpace * signMod;

			spawnPoints.Add(point);
			spawnDirections.Add(orientation);
		}
	}
}
