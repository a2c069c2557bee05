/*
 * Drives a pair of tire-mark generators, one per side. StartTire copies the shared color and width
 * onto both generators before starting them. EndTire and CleanTire call the matching stop and
 * clear methods on both. Each of the three keeps the Started flag in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class TireGarageManager : MonoBehaviour {

	public TireMarkGeneratorEx tireLeft;
	public TireMarkGeneratorEx tireRight;

	public float tireWidth = 0.3f;
	public Color tireColor;

	public bool Started { get; set; }
	public List<Transform> points = new List<Transform>();
	public GameObject posRoot;

	public List<Transform> TirePoints()
	{
		return points;
	}

	public List<Transform> GetPoints()
	{
		// GetComponentsInChildren also returns posRoot's own transform first, so RemoveAt(0) drops
		// it. The rest is reversed into a local list that hides the points field and leaves it
		// untouched.
		Transform[] transforms = posRoot.GetComponentsInChildren<Transform> ();
		List<Transform> points = new List<Transform>(transforms);
		if (points.Count > 0) 
		{
			points.RemoveAt (0);
		}
		points.Reverse ();
		return points;
	}

	public void SetFollow(Transform left, Transform right)
	{
		tireLeft.Follow = left;
		tireRight.Follow = right;
	}
		
	public void StartTire()
	{
		Started = true;
		tireLeft.tireColor = tireColor;
		tireLeft.tireWidth = tireWidth;
		tireLeft.StartTireMarks();

		tireRight.tireColor = tireColor;
		tireRight.tireWidth = tireWidth;
		tireRight.StartTireMarks();
	}

	public void EndTire()
	{
		Started = false;
		tireLeft.EndTireMarks();
		tireRight.EndTireMarks();
	}

	public void CleanTire()
	{
		Started = false;
		tireLeft.ClearTiremarks ();
		tireRight.ClearTiremarks ();
	}
}
