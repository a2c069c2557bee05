/*
 * Fills the career page for CareerMenuController.careerTrack each time it is enabled. It sets up
 * the track button, shows ghost times read from the track's crown ghost assets, and shows reward
 * chests. Their amounts come from a cloud-saved string list, and their completion follows the
 * track's stars plus crowns. The race button starts GrandPrix for that track inside a scene
 * transition.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using System;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

public class CareerPageMenuController : BaseMenuController 
{
	private bool init;

	public List<TextMeshProUGUI> ghostTimes = new List<TextMeshProUGUI>();

	public List<TextMeshProUGUI> rewardTexts = new List<TextMeshProUGUI>();

	public List<CareerRewardItem> rewardItems = new List<CareerRewardItem>();

	public List<Image> guidStars = new List<Image>();

	public GameObject hint;

	public CareerButton careerButton;

    void OnEnable ()
	{
		// With no track chosen, this falls back to the track whose showId is 0 and logs an error,
		// so the code below never reads a null track.
		if(null == CareerMenuController.careerTrack)
		{
			CareerMenuController.careerTrack = LevelManager.Instance.GetTrackByShowId(0);
			Debug.LogError("career track null, fallback to first level");
		}

		careerButton.SetInfo(CareerMenuController.careerTrack, LevelManager.Instance.IsTrackLocked(CareerMenuController.careerTrack));
		ParseGhostData();
		UpdateRewards();

		// Shows every reward item except the last one.
		for(int i = 0; i < rewardItems.Count; i ++)
		{
			rewardItems[i].gameObject.SetActive(true);

			if(i == rewardItems.Count - 1)
			{
				rewardItems[i].gameObject.SetActive(false);
			}
		}

		// The track with showId 4 shows only the last item instead. It is marked completed once
		// stars plus crowns reach 6, for example 4 stars and 2 crowns.
		if(CareerMenuController.careerTrack.showId == 4)
		{
			for(int i = 0; i < rewardItems.Count; i ++)
			{
				rewardItems[i].gameObject.SetActive(false);
			}

			rewardItems[rewardItems.Count-1].gameObject.SetActive(true);

			var track = CareerMenuController.careerTrack;
			int completed = LevelManager.Instance.GetTrackStars(track.trackID);
			int crows = LevelManager.Instance.GetTrackCrowns(track.trackID);
			int medals = completed + crows;

			if(medals >= 6)
			{
				rewardItems[rewardItems.Count-1].SetCompleted(true);
			}
		}

		MenuTutorialController.Instance.CheckTutorialCareer2();
        MenuTutorialController.Instance.CheckTutorialCareerSecond2();
        MenuTutorialController.Instance.CheckTutorialCareerGiveCarUnlock();

        if (hint != null)
            hint.gameObject.SetActive(MenuTutorialController.Instance.CheckCareerMenuHintShow());
    }


    public void ParseGhostData() 
	{
		List<TextAsset> ghosts = CareerMenuController.careerTrack.crownGhosts;

		{
			// Each of the first three labels starts as a placeholder, and labels beyond the number
			// of ghosts keep it. ghostTimes therefore needs at least three entries.
			for(int i = 0; i < 3; i ++)
			{
				ghostTimes[i].text = "<color=red>ghost missing</color>";
			}
		}
			
		List<Highscore> gList = new List<Highscore>();
		for(int i = 0; i < ghosts.Count; i ++)
		{
			gList.Add(GhostViewer.GetGhostFromText(ghosts[i]));
		}
		// Orders ghosts by time from largest to smallest: when a.time is below b.time the comparer
		// returns 1, which puts a after b.
		gList.Sort(new FuncComparer<Highscore>(
			(a, b) =>
			{
				if(a.time<b.time) return 1;
				if(a.time>b.time) return -1;
				return 0;
			}));
		
		for(int i = 0; i < Mathf.Min(gList.Count, 3); i ++)
		{
			ghostTimes[i].text = Utils.HumanTime(gList[i].time, true, false);
		}

	}

	public void UpdateRewards() 
	{
		var chests = CloudPlayerPrefs.SharedInstance.GetStringList("careerSpecialChestsNew01");

		if(chests == null || chests.Count == 0)
			return;

		// Entry i of the saved list feeds label i, so the list needs at least as many entries as
		// rewardTexts. Each label shows coins plus diamonds, so 100 and 5 give 105.
		for(int i = 0; i < rewardTexts.Count; i ++)
		{
			var obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>((string)chests[i]);
		
			int reward = obj.GetInt("coins", 0) + obj.GetInt("diamonds", 0);

			rewardTexts[i].text = reward.ToString();
		}

		var track2 = CareerMenuController.careerTrack;
		int completed2 = LevelManager.Instance.GetTrackStars(track2.trackID);
		int crows2 = LevelManager.Instance.GetTrackCrowns(track2.trackID);
		int medals2 = completed2 + crows2;

		// Item i counts as completed when stars plus crowns exceed i, so 2 medals complete items 0
		// and 1. With an empty saved list the method returns before reaching this loop.
		for(int i = 0; i < rewardItems.Count; i ++)
		{
			rewardItems[i].SetCompleted(medals2 > i);
		}

	}

	public void OnRaceButton() 
	{
        MenuTutorialController.Instance.OnSetTutorialCareerFinish();
		VallaNex.SceneTransitionController.Instance.SceneTransitionIn(() => GameManager.GrandPrix(CareerMenuController.careerTrack));
		MenuStateController.Instance.CloseCurrent(() =>  { });

        // Reads a remotely supplied flag, and requests an interstitial only when the flag is set
        // and none is loaded yet.
        bool isReqInterket = PriviFenSDKUtils.Instance.isRequestInterstitalBeforeRace(); Debug.Log("devtester : 云端下发 是否在进游戏的时候拉插屏 " + isReqInterket);

        if (isReqInterket && !MyAdManager.Instance.nativeInterstitialIsLoaded())
        { 
            MyAdManager.Instance.RequestNativeInterstitial();
        }

    }

    public void OnGarageButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
    }
}
