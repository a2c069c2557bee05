/*
 * Turns a list of control points into a chain of evenly spaced sample points along a curve, and
 * answers position, direction and nearest-point lookups against those samples. Every three control
 * points after the first form one cubic Bezier segment. UpdateRealPoints samples each segment and
 * keeps points at least PointInterval apart, storing them with their travel directions in the
 * transform's local space. GetPoint, GetPointWithIndex and GetClosestIndex read only those
 * samples, so one of the UpdateRealPoints overloads must run first. NoGoPoints and BoostPoints
 * mark index ranges for callers to test against.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spline : MonoBehaviour
{
	/// <summary>
	/// When set, UpdateRealPoints repeats the first sample at the end if the last sample lies
	/// within PointInterval of it.
	/// </summary>
	public bool closedSpline;
	public float length;
	/// <summary>
	/// Minimum distance between consecutive kept samples, in local units.
	/// </summary>
	public float PointInterval = 10;
	public bool useRaycast = true;
    /// <summary>
    /// Indices 0, 3, 6… are segment endpoints and the two points between each pair are that
    /// segment's handles, so the default four points make one segment.
    /// </summary>
    public List<Vector3> Points = new List<Vector3>(new Vector3[] {Vector3.zero, Vector3.forward * 10, Vector3.forward * 20, Vector3.forward * 30});
	/// <summary>
	/// RealPoints and Directions stay index-aligned: Directions[i] is the unit vector from sample
	/// i-1 to sample i, and Directions[0] points from Points[0] toward Points[1].
	/// </summary>
	public List<Vector3> RealPoints = new List<Vector3>();
	public List<Vector3> Directions = new List<Vector3>();

    /// <summary>
    /// Read as consecutive pairs of inclusive RealPoints index ranges, e.g. {10, 15, 40, 42}; a
    /// trailing odd entry is never read.
    /// </summary>
    public List<int> NoGoPoints = new List<int>();

    /// <summary>
    /// Same pair layout as NoGoPoints.
    /// </summary>
    public List<int> BoostPoints = new List<int>();

	/// <summary>
	/// GetPoint and GetPointWithIndex return this one shared instance, so each call overwrites what
	/// an earlier caller holds.
	/// </summary>
	SplinePosition result = new SplinePosition();
    /// <summary>
    /// Scratch fields used only by GetClosestIndex.
    /// </summary>
    int index;
    float dist;
    float thisDist;
    int listCount;
    int counter;
    float pX, pY, pZ, tempX, tempY, tempZ;

    /// <summary>
    /// If the index falls inside a no-go range, returns the index just before that range's start.
    /// With {10, 15}, 12 becomes 9 and 16 is returned unchanged.
    /// </summary>
    public int ValidateSplineIndex(int lastSplineIndex)
    {
        for (int i = 0; i < NoGoPoints.Count - 1; i+= 2)
        {
            if (lastSplineIndex >= NoGoPoints[i] && lastSplineIndex <= NoGoPoints[i + 1])
            {
                int Back = NoGoPoints[i] - 1;
                return Back;
            }
        }
        return lastSplineIndex;
    }

    public bool CheckForBoostPoint(int lastSplineIndex)
    {
        for (int i = 0; i < BoostPoints.Count - 1; i += 2)
        {
            
            if (lastSplineIndex >= BoostPoints[i] && lastSplineIndex <= BoostPoints[i + 1])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests index - 1 rather than index, so with {10, 15} the indices 11 through 16 report true.
    /// </summary>
    public bool CheckIfNoGO(int index)
    {
        for (int i = 0; i < NoGoPoints.Count - 1; i += 2)
        {

            if (index-1 >= NoGoPoints[i] && index-1 <= NoGoPoints[i + 1])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cubic Bezier in Bernstein form with t clamped to [0, 1]; t = 0 yields p0 and t = 1 yields
    /// p3.
    /// </summary>
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float OneMinusT = 1f - t;
		return OneMinusT * OneMinusT * OneMinusT * p0 + 3f * OneMinusT * OneMinusT * t * p1 + 3f * OneMinusT * t * t * p2 + t * t * t * p3;
	}

	public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		t = Mathf.Clamp01(t);
		float OneMinusT = 1f - t;
		return OneMinusT * OneMinusT * p0 + 2f * OneMinusT * t * p1 + t * t * p2;
	}

	/// <summary>
	/// Projects p onto segment a-b using the ratio dot(ap, ab) / |ab|² and clamps the result to the
	/// endpoints. For a = (0,0,0), b = (10,0,0) and p = (4,3,0), the ratio is 0.4 and the result is
	/// (4,0,0).
	/// </summary>
	public static Vector3 GetPointInLine(Vector3 p, Vector3 a, Vector3 b)
	{
		Vector3 ap = p - a;
		Vector3 ab = b - a;
		float result = Vector3.Dot(ap, ab) / ab.sqrMagnitude;
		if (result <= 0f) return a;
		if (result >= 1f) return b;
		return a + (ab * result);
	}

	/// <summary>
	/// distance receives the unclamped ratio, not a length, so it can be negative or above 1 even
	/// when an endpoint is returned.
	/// </summary>
	public static Vector3 GetPointInLine(Vector3 p, Vector3 a, Vector3 b, out float distance)
	{
		Vector3 ap = p - a;
		Vector3 ab = b - a;
		distance = Vector3.Dot(ap, ab) / ab.sqrMagnitude;
		if (distance <= 0f) return a;
		if (distance >= 1f) return b;
		return a + (ab * distance);
	}

	/// <summary>
	/// Inserts p beside its nearest control point; on ties the earlier index wins. Inserting shifts
	/// which points act as endpoints and which act as handles.
	/// </summary>
	public void AddPoint(Vector3 p)
	{
		if (Points.Count > 1)
		{
			int index = -1;
			for (int i = 0; i < Points.Count; i++)
			{
				if (index == -1 || Vector3.Distance(Points[i], p) < Vector3.Distance(Points[index], p))
				{
					index = i;
				}
			}
			// The reference direction runs from the point before the nearest one to the nearest
			// one, or from 0 to 1 when the nearest is index 0. p goes after the nearest point if
			// it lies ahead along that direction, otherwise before it.
			int prev = Mathf.Clamp(index - 1, 0, Points.Count - 1);
			int next = prev + 1;
			Vector3 dir = (Points[next] - Points[prev]).normalized;
			
			if (Vector3.Dot(p - Points[index], dir) >= 0f)
			{
				Points.Insert(index + 1, p);
			}
			else
			{
				Points.Insert(index, p);
			}
		}
		else
		{
			Points.Add(p);
		}
	}

	public List<UseBoostNode> realPointsNode = new List<UseBoostNode>();

   

    /// <summary>
    /// Rebuilds RealPoints and Directions from the control points. Every lookup method depends on
    /// this output.
    /// </summary>
    public void UpdateRealPoints()
	{
		RealPoints.Clear();
		Directions.Clear();
		if (Points.Count > 0)
		{
			Vector3 prev = Points[0];
			RealPoints.Add(prev);
			Directions.Add((Points[1] - Points[0]).normalized);
			for (int n = 3; n < Points.Count; n += 3)
			{
				Vector3 direction = Points[n] - Points[n-3];
				float distance = direction.magnitude;
				// Each segment is stepped 200 times per unit of chord length between its
				// endpoints, so a 10-unit chord gives 2000 steps. A step is kept only once it is
				// PointInterval from the last kept sample, which keeps spacing roughly even along
				// the curve.
				int steps = (int) (distance * 200);
				float step = 1f / steps;
				for (int i = 0; i <= steps; i++)
				{
					float curve = Mathf.Clamp01(i * step);
					Vector3 p = GetPoint(Points[n-3], Points[n-2], Points[n-1], Points[n], curve);
					
					if (Vector3.Distance(prev, p) >= PointInterval)
					{
						// A gap over 50 units is logged as an error, but the sample is still kept.
						if (Vector3.Distance(prev, p) > 50)
						{
							Debug.LogError("UpdateRealPoints");
						}
						Directions.Add((p - prev).normalized);
						RealPoints.Add(p);
						prev = p;
					}
				}

				
			}
			
			// The closing sample duplicates the first position and direction, so the loop ends
			// where it began.
			if (closedSpline && Vector3.Distance(RealPoints[RealPoints.Count - 1],RealPoints[0]) < PointInterval)
			{
				RealPoints.Add(RealPoints[0]);
				Directions.Add(Directions[0]);
			}
		}
	}


    /// <summary>
    /// Samples exactly like the parameterless overload and also adds one UseBoostNode per kept
    /// sample after the first. The closing duplicate gets no node, so realPointsNode is one or two
    /// entries shorter than RealPoints. dataAI is indexed by control point.
    /// </summary>
    public void UpdateRealPoints(List<CarAIController.PositionAI> dataAI)
    {
        RealPoints.Clear();
        Directions.Clear();
        realPointsNode.Clear();
        if (Points.Count > 0)
        {
            Vector3 prev = Points[0];
            RealPoints.Add(prev);
            Directions.Add((Points[1] - Points[0]).normalized);
            int n1 = 0;
            for (int n = 3; n < Points.Count; n += 3)
            {
                Vector3 direction = Points[n] - Points[n - 3];
                float distance = direction.magnitude;
                int steps = (int)(distance * 200);
                float step = 1f / steps;
                for (int i = 0; i <= steps; i++)
                {
                    float curve = Mathf.Clamp01(i * step);
                    
                    Vector3 p = GetPoint(Points[n - 3], Points[n - 2], Points[n - 1], Points[n], curve);

                    if (Vector3.Distance(prev, p) >= PointInterval)
                    {
                        if (Vector3.Distance(prev, p) > 50)
                        {
                            Debug.LogError("UpdateRealPoints");
                        }
                        Directions.Add((p - prev).normalized);
                        RealPoints.Add(p);
                        UseBoostNode node = new UseBoostNode();

                        // Scans control indices from the previous kept sample's segment end up to
                        // n. Once n1 equals n, later samples in the same segment scan nothing and
                        // keep false. As a result, only the first kept sample after entering a new
                        // segment can be flagged.
                        for (int k = n1; k < n; ++k)
                        {
                            if (dataAI[k].boost == true)
                            {
                                node.bIsNeedUseBoost = dataAI[k].boost;
                                node.bIsUsedBoost = false;
                            }
                        }
                        node.nPointNum = n;
                        realPointsNode.Add(node);
                        n1 = n;

                        prev = p;
                    }
                }


            }
            
            if (closedSpline && Vector3.Distance(RealPoints[RealPoints.Count - 1], RealPoints[0]) < PointInterval)
            {
                RealPoints.Add(RealPoints[0]);
                Directions.Add(Directions[0]);
            }
        }
    }


    /// <summary>
    /// Boost record for one sample. nPointNum is the control index that ends the segment the sample
    /// came from.
    /// </summary>
    public class UseBoostNode
    {
        public bool bIsNeedUseBoost;
        public bool bIsUsedBoost;
        public int nPointNum;

        public UseBoostNode()
        {

        }

        public void setIsUsed(bool bIsUse)
        {
            bIsUsedBoost = bIsUse;
        }
    }

    /// <summary>
    /// Sums the straight-line gaps between consecutive samples in local space, so transform scale
    /// is not applied. On a closed spline the closing duplicate adds the last-to-first gap.
    /// </summary>
    public void CalculateLength()
	{
		length = 0;
		for (int i = 0; i < RealPoints.Count - 1; i++)
		{
			length += Vector3.Distance(RealPoints[i], RealPoints[i + 1]);
		}
		Debug.Log("spline length: "+length);
	}

	public void ClearRealPoints()
	{
		RealPoints.Clear();
	}

	/// <summary>
	/// Finds the nearest sample by checking at most limit samples, starting at startIndex and
	/// wrapping around the list. The walk goes backward when bIsRevorce is set.
	/// </summary>
	public int GetClosestIndex(Vector3 p, int startIndex = 0, int limit = 10,bool bIsRevorce=false)
	{
		if (limit <= 0)
		{
			limit = RealPoints.Count;
		}

	    index = 0; 
		// RealPoints are local, so the query point is converted to local space first.
		p = transform.InverseTransformPoint(p);
		 pX = p.x;  pY = p.y;  pZ = p.z;
		 dist = Mathf.Infinity;
	     listCount = RealPoints.Count;
	     // A limit of zero or less searches every sample. The clamp makes the walk visit at least
	     // one sample and at most all of them.
	     counter = Mathf.Clamp(limit, 1, listCount);

        if (bIsRevorce)
        {
            // The reverse step wraps from 0 to the last index: with 100 samples, start 2 and limit
            // 5, it visits 2, 1, 0, 99, 98.
            for (int i = startIndex; counter > 0; i = (i > 0 ? i : listCount) - 1, --counter)
            {
            
                // A start index at or past the end restarts at 0.
                if (i >= listCount) i = 0;
                tempPos = RealPoints[i];
                 tempX = tempPos.x;  tempY = tempPos.y;  tempZ = tempPos.z;
                // Squared distance is enough for comparing, and the strict less-than keeps the
                // first visited sample on ties.
                thisDist = (pX - tempX) * (pX - tempX) + (pY - tempY) * (pY - tempY) + (pZ - tempZ) * (pZ - tempZ);
                if (thisDist < dist)
                {
                    dist = thisDist;
                    index = i;
                }
            }
        }
        else
        {
            // The forward walk wraps: with 100 samples, start 98 and limit 5, it visits 98, 99, 0,
            // 1, 2.
            int i = startIndex;
            while (counter > 0)
            {
 
                if (i >= listCount) i = 0;
                tempPos = RealPoints[i];
                tempX = tempPos.x; tempY = tempPos.y; tempZ = tempPos.z;
                thisDist = (pX - tempX) * (pX - tempX) + (pY - tempY) * (pY - tempY) + (pZ - tempZ) * (pZ - tempZ);
                if (thisDist < dist)
                {
                    dist = thisDist;
                    index = i;
                }
                counter--;
                ++i;
            }
        }
        

        return index;
	}

	Vector3 tempPos = Vector3.zero;

	/// <summary>
	/// t maps linearly over sample indices, not arc length. With 11 samples, t = 0.35 gives rez
	/// 3.5, which blends samples 3 and 4 halfway and reports index 3. Returns null when there are
	/// no samples.
	/// </summary>
	public SplinePosition GetPoint(float t, bool localPosition = false)
	{
		if ( RealPoints.Count > 0)
		{
			if (RealPoints.Count == 1)
			{
				result.pos = RealPoints[0];
				result.dir = Directions[0];
				result.index = 0;
			}
			else
			{
				if (t >= 1f)
				{
					return GetPointWithIndex(RealPoints.Count - 1, localPosition);
				}
				else if (t <= 0f)
				{
					return GetPointWithIndex(0, localPosition);
				}
				float rez = t * (RealPoints.Count - 1);
				int intPart = (int)rez;
				float remainder = Mathf.Clamp01(rez - intPart);
				int p0 = Mathf.Clamp(intPart + 1, 0, RealPoints.Count - 1);
				int p1 = Mathf.Clamp(intPart, 0, RealPoints.Count - 1);

				result.pos = Vector3.Lerp (RealPoints[p1], RealPoints[p0], remainder);
				result.dir = Vector3.Lerp(Directions[p1], Directions[p0], remainder).normalized;
				result.index = p1;
			}
			// Converts the result to world space unless local output was requested.
			if (!localPosition)
			{
				result.pos = transform.TransformPoint(result.pos);
				result.dir = transform.TransformDirection(result.dir);
			}
			
			return result;
		}
		return null;
	}

	public SplinePosition GetPointWithIndex(int index, bool localPosition = false)
	{
		index = Mathf.Clamp(index, 0, RealPoints.Count - 1);
		result.pos = GetPosition(index, localPosition);
        result.dir = GetDirection(index, localPosition);
        result.index = index;
		return result;
	}

	public Vector3 GetDirection(int index, bool localPosition = false)
	{
        index = Mathf.Clamp(index, 0, RealPoints.Count - 1);
		if (localPosition)
		{
			return Directions[index];
		}
		return transform.TransformDirection(Directions[index]);
	}

	public Vector3 GetPosition(int index, bool localPosition = false)
	{
        index = Mathf.Clamp(index, 0, RealPoints.Count - 1);
        if (localPosition)
		 {
             return RealPoints[index];
		}
		return transform.TransformPoint(RealPoints[index]);
	}

	/// <summary>
	/// Adds the count or subtracts it at most once: with 10 samples, 8 + 3 gives 1 and 1 - 3 gives
	/// 8.
	/// </summary>
	public int NextRealPoint(int i, int add)
	{
		i += add;
		if (i > RealPoints.Count - 1)
		{
			i -= RealPoints.Count;
		}
		else if (i < 0)
		{
			i += RealPoints.Count;
		}
		return i;
	}

	public int NextPoint(int i, int add)
	{
		i += add;
		if (i > Points.Count - 1)
		{
			i -= Points.Count;
		}
		else if (i < 0)
		{
			i += Points.Count;
		}
		return i;
	}

    /// <summary>
    /// Reverses the control point order and rebuilds with the plain overload, so realPointsNode is
    /// left as it was.
    /// </summary>
    public void Reverse()
	{
		Points.Reverse();
		UpdateRealPoints();
	}

	/// <summary>
	/// Lookup result: position, unit direction, and the lower sample index of the blended pair.
	/// </summary>
	public class SplinePosition
	{
		public Vector3 pos;
		public Vector3 dir;
		public int index;
	}
}
