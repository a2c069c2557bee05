/*
 * Shows the chest boost counter and its timer every frame. When a timed infinite boost has just
 * run out, it clears that boost on the returned helper and asks the backend for fresh data.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using System;

public class ChestBonusController : MonoBehaviour 
{
	public TextMeshProUGUI timeLeft;
	public TextMeshProUGUI boostCount;	
	bool refreshing = false;

	void Update ()
	{
		EconomyHelper.IntervalHelper chestBoost = EconomyHelper.GetChestBoost();



		// Seconds until the infinite boost ends. A boost that ended within the last 300 seconds
		// triggers a refresh; for example, one that ended 10 seconds ago gives -10. Boosts that
		// ended earlier than that do not.
		double timeRemaining = (chestBoost.infiniteEnds - DateTime.Now).TotalSeconds;
		if(chestBoost.infiniteValue && chestBoost.isInfiniteTimed
			&& timeRemaining <= 0 && timeRemaining > -300)
		{
			chestBoost.infiniteEnds = DateTime.MaxValue;
			chestBoost.infiniteValue = false;
			// While the refresh is pending, UpdateValue leaves the labels unchanged.
			refreshing = true;
			Backend.Instance.Refresh(
				(Backend.JsonResponse result) =>
				{
					refreshing = false;
				}
			);
		}

		UpdateValue();
	}

	void UpdateValue()
	{
		if(refreshing)
			return;
		
		EconomyHelper.IntervalHelper chestBoost = EconomyHelper.GetChestBoost();
		int maxValue = chestBoost.maxValue;
		int value = chestBoost.getValue();

		if(chestBoost.infiniteValue)
		{
			boostCount.text = "<sprite=0>";
		}
		else
		{
			boostCount.text = value 
				+ "/" + maxValue;
		}

		// The timer row shows the time to the next point while the value is below maximum, or the
		// time until a timed infinite boost ends. Otherwise it is hidden.
		if(!chestBoost.infiniteValue && value < maxValue)
		{
			timeLeft.transform.parent.gameObject.SetActive(true);
			timeLeft.text = string.Format(ScriptLocalization.Get("NEXT_IN"), Utils.HumanTime(chestBoost.getTimeLeft(), false));
		}
		else if(chestBoost.infiniteValue && chestBoost.isInfiniteTimed)
		{
			timeLeft.transform.parent.gameObject.SetActive(true);
			timeLeft.text = string.Format(ScriptLocalization.Get("ENDS_IN"), Utils.HumanTime((int)(chestBoost.infiniteEnds - DateTime.Now).TotalSeconds, false));
		}
		else
		{
			timeLeft.transform.parent.gameObject.SetActive(false);
		}
	}


}
