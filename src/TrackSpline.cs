/*
 * Builds a driving line from the Spline component on the same object. Init offsets each spline
 * point to both edges of the track, flattens the edges to y = 0 and splits them into chunks of
 * optimizationStep points. Where one edge of a chunk is clearly longer, the chunk is pulled toward
 * the shorter edge; otherwise, or by random chance, it stays near the middle. Joins between
 * differently placed chunks are blended, and the result is resampled into lowPassPoints, which
 * GetSplinePoints returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSpline : MonoBehaviour
{
	public class TrackSegment
	{
		public int dir;
		public List<Vector3> points = new List<Vector3>();
		public List<int> indices = new List<int>();
	}

	public float trackWidth = 25f;
	public GameObject splineRoot;
	public int optimizationStep = 6;
	public float lowPassDistance = 15f;
	public bool showDebug = true;
	[Range(-1f, 1f)]
	public float midLineOffset = 0f;
	[Range(0f, 1f)]
	public float optimality = 0.5f;
	private float offset = 0.5f;

	private List<Vector3> realPoints = new List<Vector3>();
	private List<Vector3> realPointsLeft = new List<Vector3>();
	private List<Vector3> realPointsRight = new List<Vector3>();

	private List<Vector3> leftFlat = new List<Vector3>();
	private List<Vector3> rightFlat = new List<Vector3>();

	private List<Vector3> lowPassPoints = new List<Vector3>();

	private List<TrackSegment> optimizedPoints = new List<TrackSegment>();

	public List<Vector3> GetSplinePoints()
	{
		return lowPassPoints;
	}

	/// <summary>
	/// Intersects the two infinite lines, then checks that the hit lies within both segments; for A
	/// (0,0)-(2,0) and B (1,-1)-(1,1), u = 0.5 gives (1,0), inside both, so true. Near-parallel
	/// lines (|denom| ≤ 0.001) return false.
	/// </summary>
	public bool SegmentIntersect(Vector2 A1,
	                             Vector2	A2,
	                             Vector2 B1, Vector2 B2)
	{
		Vector2 S1 = A2 - A1;
		Vector2 S2 = B2 - B1;

		Vector2 P = new Vector2(S1.y, -S1.x);

		float denom = Vector2.Dot(P, S2);

		if (Mathf.Abs(denom) > 0.001f)
		{
			float u = Vector2.Dot(P, A1 - B1) / denom;

			float x = B1.x + (S2.x * u);

			float y = B1.y + (S2.y * u);

			Vector2 i = new Vector2(x, y);

			float a = Vector2.Dot(i - A1, S1.normalized);
			float b = Vector2.Dot(i - B1, S2.normalized);

			if (a >= 0f && a <= S1.magnitude && b >= 0f && b <= S2.magnitude)
			{
				return true;
			}
		}

		return false;
	}

	public void Init()
	{
		realPointsLeft.Clear();
		realPointsRight.Clear();
		Spline s = GetComponent<Spline>();
		realPoints = s.RealPoints;
		leftFlat.Clear();
		rightFlat.Clear();

		for (int j = 0; j < realPoints.Count; j++)
		{
			// The edges sit trackWidth / 2 either side along the cross product with up, which is
			// exactly that distance when the direction is a horizontal unit vector.
			Vector3 direction = s.GetDirection(j, false);
			Vector3 right = Vector3.Cross(direction, Vector3.up);
			Vector3 left = s.GetPosition(j, false) - right * trackWidth * 0.5f;
			Vector3 otherLeft = s.GetPosition(j, false) + right * trackWidth * 0.5f;
			realPointsLeft.Add(left);
			realPointsRight.Add(otherLeft);
		}

		for (int m = 0; m < realPointsLeft.Count; m++)
		{
			leftFlat.Add(new Vector3(realPointsLeft[m].x, 0f, realPointsLeft[m].z));
			rightFlat.Add(new Vector3(realPointsRight[m].x, 0f, realPointsRight[m].z));
		}

		int opt = optimizationStep;
		optimizedPoints.Clear();

		// m3 is the fraction of track width kept from the shorter edge: optimality 1 gives 0.15,
		// 0.5 gives 0.325 and 0 gives 0.5, the midline.
		float m2 = 0.15f + (1f - optimality) * 0.35f;
		float m3 = m2;

		for (int n = 0; n < realPoints.Count; n += opt)
		{
			float a1 = 0f;
			float a2 = 0f;

			TrackSegment ts = new TrackSegment();

			// Stops one short of the end because each step reads point i + 1, so the final spline
			// point never joins a chunk.
			for (int i = n; i < Mathf.Min(n + opt, realPoints.Count - 1); i ++)
			{
				a1 += Vector3.Distance(leftFlat[i], leftFlat[i + 1]); 
				a2 += Vector3.Distance(rightFlat[i], rightFlat[i + 1]);
			}

			float d = Mathf.Abs(a1 - a2);
			// Relative length difference of the two edges; for example a1 = 90 and a2 = 110 give
			// 20 / 90 ≈ 0.22, above 0.2, so the chunk is shifted.
			float dist = d / Mathf.Min(a1, a2);

			// Random.Range with ints yields 0–99; at optimality 0.5 a roll above 75 (24 of 100
			// values) keeps the chunk at the midline, and at optimality 1 it never does.
			bool rnd = Random.Range(0, 100) > 50f + optimality * 50f;

			if (dist > 0.2f && !rnd)
			{
				// shift, cutting whicheverside is longer.
				if (a1 < a2)
				{
					ts.dir = -1;

					for (int i = n; i < Mathf.Min(n + opt, realPoints.Count - 1); i ++)
					{
						Vector3 shift = (rightFlat[i] - leftFlat[i]) * m3;
						ts.points.Add(leftFlat[i] + shift);
						ts.indices.Add(i);
					}
				}
				else
				{
					ts.dir = 1;

					for (int i = n; i < Mathf.Min(n + opt, realPoints.Count - 1); i ++)
					{
						Vector3 shift = (leftFlat[i] - rightFlat[i]) * m3;
						ts.points.Add(rightFlat[i] + shift);
						ts.indices.Add(i);
					}
				}
			}
			else
			{
				// keep the midline
				ts.dir = 0;

				for (int i = n; i < Mathf.Min(n + opt, realPoints.Count - 1); i ++)
				{
					// Places the point 0.5 + midLineOffset × 0.2 of the way from the right edge to
					// the left, so an offset of ±1 gives 0.7 or 0.3.
					Vector3 shift = (leftFlat[i] - rightFlat[i]) * (0.5f + midLineOffset * 0.2f);
					ts.points.Add(rightFlat[i] + shift);
					ts.indices.Add(i);
				}
			}

			optimizedPoints.Add(ts);
		}

		for (int i = 0; i < optimizedPoints.Count - 1; i ++)
		{
			TrackSegment seg = optimizedPoints[i];
			TrackSegment nextSeg = optimizedPoints[i + 1];

			int dir = seg.dir;
			int nextDir = nextSeg.dir;

			// move to the intersection point
			if (dir != nextDir)
			{
				int blendRange = opt / 2;
				int count = 0;

				// Fraction across from the left edge where the two chunks meet: dirs -1 and 1 give
				// 0.5, -1 and 0 give 0.25, 0 and 1 give 0.75.
				float lerpEdge = Mathf.Min(dir + 1, nextDir + 1) / 2f + Mathf.Abs((dir + 1 - (nextDir + 1))) / (4f);

				// With optimizationStep 6, blendRange is 3: the last three points of this chunk
				// move toward the meeting point with weights 0, 1/3, 2/3, and the loop below moves
				// the next chunk's first three with weights 1, 2/3, 1/3.
				for (int j = Mathf.Max(seg.points.Count - blendRange, 0);j < seg.points.Count; j ++)
				{
					float lerp = (float)count / (float)(blendRange);
					Vector3 edgePos = leftFlat[seg.indices[j]] +
					                  (rightFlat[seg.indices[j]] - leftFlat[seg.indices[j]]) * lerpEdge;

					seg.points[j] = Vector3.Lerp(seg.points[j], edgePos, lerp);

					count ++;
				}

				count = blendRange;

				for (int j = 0; j < Mathf.Min(blendRange, nextSeg.points.Count); j ++)
				{
					float lerp = (float)count / (float)(blendRange);
					Vector3 edgePos = leftFlat[nextSeg.indices[j]] +
					                  (rightFlat[nextSeg.indices[j]] - leftFlat[nextSeg.indices[j]])*lerpEdge;

					nextSeg.points[j] = Vector3.Lerp(nextSeg.points[j], edgePos, lerp);

					count --;
				}
			}
		}

		float interval = GetComponent<Spline>().PointInterval / 1000f;

		List<Vector3> lowPassFilterSourcePoints = new List<Vector3>();

		for (int i = 0; i < optimizedPoints.Count; i ++)
		{
			for (int j = 0; j < optimizedPoints[i].points.Count; j ++)
			{
				lowPassFilterSourcePoints.Add(optimizedPoints[i].points[j]);
			}
		}

		// low pass along min distance
		Vector3 sample = lowPassFilterSourcePoints[0];
		// Needs at least two source points, since the loop below reads index and index + 1.
		Vector3 last = lowPassFilterSourcePoints[0];
		int index = 0;

		int step = 1000;
		lowPassPoints.Clear();

		lowPassPoints.Add(lowPassFilterSourcePoints[0]);

		Vector3 lastPoint = lowPassPoints[0];

		float intervalWithOffset = GetComponent<Spline>().PointInterval;

		Debug.Log("temp points count: " + lowPassFilterSourcePoints.Count);

		// Walks each source segment in 1000 steps while last trails the sample on a
		// lowPassDistance leash, rounding off sharp corners. A trailing point is only emitted once
		// it lies at least PointInterval from the previous output, and the loop ends after the
		// final segment.
		for (; ; )
		{
			for (int i = 0; i < step; i ++)
			{
				float l = (float)i / (float)step;
				sample = Vector3.Lerp(lowPassFilterSourcePoints[index], lowPassFilterSourcePoints[index + 1], l);
				var dist = Vector3.Distance(sample, last);

				if (dist >= lowPassDistance)
				{
					// Pulls last toward the sample until it is exactly lowPassDistance away, along
					// the line back to its old spot.
					last = sample + (last - sample).normalized * lowPassDistance;

					var pointToLastPointDist = Vector3.Distance(last, lastPoint);

					if (pointToLastPointDist >= intervalWithOffset)
					{
						lastPoint = last;
						lowPassPoints.Add(lastPoint);
					}
				}
			}

			index ++;

			if (index >= lowPassFilterSourcePoints.Count - 1)
			{
				break;
			}
		}

		Debug.Log("low pass count: " + lowPassPoints.Count);
	}

	public void IterateStepLeft()
	{
		Vector2 last = realPoints[0];

		for (int i = 0; i < leftFlat.Count; i ++)
		{
			var dist = Vector2.Distance(last, leftFlat[i]);
		}
	}

	public void IterateLeft(Vector3 startPos, int index)
	{
		for (int i = index; i < leftFlat.Count; i ++)
		{
		}
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
