/*
 * Draws the default spline as a LineRenderer path that shortens as the player's car moves.
 * InitLine writes the samples in reverse, so the start of the spline sits at the highest index,
 * and Update cuts positions off that end as lastSplineIndex grows.
 */
using UnityEngine;

public class Guideline : MonoBehaviour {

	public LineRenderer raceLine;
    public int iCancleDotNum = 2;
	private int iDotCount = 0;
	// Use this for initialization
	void Start () {
		bool showGuideLine = false;
		if(GameManager.currentCupTrack != null && GameManager.currentCupTrack.showId < 3){
			showGuideLine = false;
		}

		if(showGuideLine){
			InitLine();
		}
		else{
			gameObject.SetActive(false);
		}
	}

	public void InitLine()
	{
		Spline baseSpline = SceneReferences.Instance.DefaultSpline;
		float step = 1.0f / (float)baseSpline.RealPoints.Count ;
		int totalCount = baseSpline.RealPoints.Count;
		raceLine.numPositions = totalCount;
        iDotCount = totalCount;
		int index = baseSpline.RealPoints.Count - 1;
		// Float steps can give one more pass than there are points: with 4 points t runs 0, 0.25,
		// 0.5, 0.75, 1, and the fifth sample finds index -1 and is skipped.
		for (float t = 0; t <= 1f; t += step)
		{
			Vector3 point = baseSpline.GetPoint(t, false).pos;
			if(index < 0)
			{
				continue;
			}
			raceLine.SetPosition(index, point);
			index--;

		}

	}

	void Update () {
		if(null==MyPlayer.Me)
			return;
		if(null==MyPlayer.Me.Car)
			return;
		// With 100 points, lastSplineIndex 30 and iCancleDotNum 2, 68 positions stay; nothing is
		// assigned unless the result is positive.
		int count = iDotCount - MyPlayer.Me.Car.lastSplineIndex;
		
		if(count-iCancleDotNum>0)
			raceLine.numPositions = count-iCancleDotNum;
	}
	
}
