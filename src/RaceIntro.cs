/*
 * Drives the race overlays through tweens queued on an ActionHandler: the level intro stripe, the
 * start countdown, the final-lap banner, the race-finished stripe and the placement and trophy
 * display. Awake subscribes to static events from Race, LapCheck, RankSystem and
 * CameraPathController, and OnDestroy removes the same handlers. During the STARTING state, Update
 * fires LevelStart and the countdown numbers as Race.TimeLeft falls, and OnRaceStart shows GO. The
 * finish runs through RaceFinishedAnimation and then PlacementAnimation, guarded by three flags
 * that OnResetGame clears. Most sequences start with ClearActions, so a new sequence drops any
 * tweens still queued from the previous one.
 */
using System;
using I2.Loc;
using VallaNex;
using Action = System.Action;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RaceIntro : MonoBehaviour
{
	public GameObject levelInfoStripe;

	public Text levelName;

	public GameObject startStripe;

	public GameObject countDown;

	public GameObject finalLap;

	public CameraController cameraController;

	public GameObject raceFinishedStripe;

	public GameObject placementRoot;

	public Text raceText;

	public Text placementText;

	public Text titleText;

	public Text personalBest;

	public GameObject trophyRenderImage;

	public ParticleSystem confettiParticles;

	public TutorialController tutorialController;

	public PlacementController placementController;

	private ActionHandler handler;

	/// <summary>
	/// Set once RaceFinishedAnimation runs; it blocks repeat runs until OnResetGame.
	/// </summary>
	private bool finishAnimationStarted;

	/// <summary>
	/// Set when the finished-stripe tween ends, or at once in multiplayer. PlacementAnimation waits
	/// for it.
	/// </summary>
	private bool finishAnimationFinished;

	/// <summary>
	/// Ensures PlacementAnimation runs only once per race, and lets OnHighscorePosted refresh the
	/// time text only after the placement is shown.
	/// </summary>
	private bool placementAnimationShown;

	/// <summary>
	/// One slot per start-countdown step, marking steps already fired; it is sized to
	/// Race.Instance.StartDelay.
	/// </summary>
	private bool[] introCounters;

	private void Awake()
	{
		this.introCounters = new bool[Race.Instance.StartDelay];
		// The handler must be fetched before LevelIntro, which queues tweens on it.
		this.handler = base.GetComponent<ActionHandler>();
		this.LevelIntro();
		this.levelName.text = "-" + ScriptLocalization.Get(LevelManager.Instance.GetSceneConfig(GameManager.GlobalSettings.SceneName).sceneIds) + "-";
		LapCheck.OnFinishedLap += new Action<LapCheck>(this.OnFinishedLap);
		Race.OnResetGame += new Action(this.OnResetGame);
		Race.OnPlayerFinished += new Action<ArcadeCarController, float>(this.OnPlayerFinished);
		Race.OnRaceEnd += new Action(this.OnRaceEnd);
		Race.OnRaceStart += new Action(this.OnRaceStart);
		RankSystem.OnPlacementConfirmed += new Action<bool, int>(this.OnPlacementConfirmed);
		RankSystem.OnHighscorePosted += new Action(this.OnHighscorePosted);
		CameraPathController.OnIntroComplete += new Action(this.OnIntroComplete);
	}

	private void OnIntroComplete()
	{
		// When the camera intro ends, the stripe is hidden, the camera is enabled and every local
		// player is marked ready before the ready state is reported.
		this.levelInfoStripe.gameObject.SetActive(false);
		CameraController.Instance.enabled = true;
		foreach (MyPlayer myPlayer in GameRoom.CurrentRoom.Players)
		{
			if (myPlayer.IsLocal)
			{
				myPlayer.IsReadyToRace = true;
			}
		}
		CheetahImplementation.Instance.handlePlayerReady(false, null);
	}

	private void OnDestroy()
	{
		LapCheck.OnFinishedLap -= new Action<LapCheck>(this.OnFinishedLap);
		Race.OnResetGame -= new Action(this.OnResetGame);
		Race.OnPlayerFinished -= new Action<ArcadeCarController, float>(this.OnPlayerFinished);
		Race.OnRaceEnd -= new Action(this.OnRaceEnd);
		RankSystem.OnPlacementConfirmed -= new Action<bool, int>(this.OnPlacementConfirmed);
		RankSystem.OnHighscorePosted -= new Action(this.OnHighscorePosted);
		CameraPathController.OnIntroComplete -= new Action(this.OnIntroComplete);
		Race.OnRaceStart -= new Action(this.OnRaceStart);
	}

	public void OnFinishedLap(LapCheck lapCheck)
	{
		// Fires when the local car's lap counter reaches LapCount - 1; for a three-lap race that
		// is 2.
		if (lapCheck.car.IsPlayer() && lapCheck.CurrentLap == GameManager.GlobalSettings.LapCount - 1)
		{
			this.FinalLapAnimation();
		}
	}

	private void OnRaceEnd()
	{
		// Ranked games only show the finished stripe here, and their placement arrives through
		// OnPlacementConfirmed. Otherwise the zero-based Placement is shown one-based.
		if (RankSystem.Instance.IsRankedGame)
		{
			this.RaceFinishedAnimation();
		}
		else
		{
			this.PlacementAnimation(MyPlayer.Me.Placement + 1);
		}
	}

	private void OnPlayerFinished(ArcadeCarController car, float time)
	{
		if (car.IsPlayer())
		{
			// In multiplayer a local finish shows only the finished stripe; in single player it
			// goes straight to the placement.
			if (GameManager.Instance.Settings.IsMultiplayer)
			{
				this.RaceFinishedAnimation();
			}
			else
			{
				this.PlacementAnimation(MyPlayer.Me.Placement + 1);
			}
		}
	}

	private void OnPlacementConfirmed(bool finished, int placement)
	{
		// A confirmed finish uses placement + 1. A ranked game whose best sorted result has no
		// time counts as 1st. Any other case uses the last place, which is Results.Count.
		if (finished)
		{
			this.PlacementAnimation(placement + 1);
		}
		else if (RankSystem.Instance.IsRankedGame && ResultsHelper.Instance.GetSortedList()[0].TotalTime <= 0f)
		{
			this.PlacementAnimation(1);
		}
		else
		{
			this.PlacementAnimation(ResultsHelper.Instance.Results.Count);
		}
	}

	private void OnHighscorePosted()
	{
		// If the placement isn't shown yet, PlacementAnimation will call UpdateTimePlacement
		// itself when it runs.
		if (this.placementAnimationShown)
		{
			this.UpdateTimePlacement();
		}
	}

	private void OnResetGame()
	{
		this.levelInfoStripe.SetActive(false);
		this.raceFinishedStripe.SetActive(false);
		this.finishAnimationStarted = false;
		this.placementAnimationShown = false;
		this.finishAnimationFinished = false;
		// A new array lets every countdown step fire again on the next start.
		this.introCounters = new bool[Race.Instance.StartDelay];
	}

	public void LevelIntro()
	{
		Debug.Log("level intro");
		this.handler.ClearActions();
		this.levelInfoStripe.SetActive(true);
		this.startStripe.SetActive(false);
		this.finalLap.SetActive(false);
		// The name starts transparent so its fade-in begins from invisible.
		this.levelName.color = new Color(1f, 1f, 1f, 0f);
		// The stripe slides in from x=2000 over 0.7 s. The name slides and fades in from 0.4 s. At
		// 1.8 s the stripe slides out to x=-2000, keeping its y, and is disabled.
		this.handler.MoveTo(this.levelInfoStripe, new Vector3(2000f, 0f, 0f), Vector3.zero, 0.7f, Easing.EasingType.SINE_OUT);
		this.handler.Delay(0.4f).MoveTo(this.levelName.gameObject, new Vector3(1000f, 0f, 0f), Vector3.zero, 0.6f, Easing.EasingType.SINE_OUT);
		this.handler.Delay(0.4f).FadeTo(this.levelName.gameObject, 0f, 1f, 0.6f, Easing.EasingType.SINE_OUT);
		this.handler.Delay(1.8f).MoveTo(this.levelInfoStripe, Vector3.zero, new Vector3(-2000f, this.levelInfoStripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.7f, Easing.EasingType.SINE_IN).Disable(this.levelInfoStripe);
	}

	public void FinalLapAnimation()
	{
		this.handler.ClearActions();
		this.finalLap.SetActive(true);
		// The banner keeps its current y and moves only horizontally: in over 0.7 s, then out
		// after a 2 s delay, and then it is disabled.
		float y = this.finalLap.GetComponent<RectTransform>().anchoredPosition.y;
		this.handler.MoveTo(this.finalLap, new Vector3(2000f, y, 0f), new Vector3(0f, y, 0f), 0.7f, Easing.EasingType.SINE_OUT);
		this.handler.Delay(2f).MoveTo(this.finalLap, new Vector3(0f, y, 0f), new Vector3(-2000f, y, 0f), 0.7f, Easing.EasingType.SINE_IN).Disable(this.finalLap);
	}

	public void LevelStart()
	{
		Debug.Log("counter intro: 3-2-1-GO");
		this.levelInfoStripe.SetActive(false);
		this.finalLap.SetActive(false);
		this.handler.ClearActions();
		// The start stripe is activated only when a tutorial manager exists and is not in tutorial
		// mode; the slide-in below is queued in every case.
		if (TutorialManagerInFight.Instance != null && !TutorialManagerInFight.Instance.isTutorial())
		{
			this.startStripe.SetActive(true);
		}
		this.handler.MoveTo(this.startStripe, new Vector2(2000f, this.startStripe.GetComponent<RectTransform>().anchoredPosition.y), new Vector3(0f, this.startStripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.7f, Easing.EasingType.SINE_OUT);
		// The countdown text is made transparent until Countdown fades it in.
		this.countDown.GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 0f);
		UI.Instance.EnableButtons(true, 0.5f);
		string name = SceneManager.GetActiveScene().name;
		// In the scene named Tutorial_3, tutorial step 2 is shown at countdown start.
		if (name == "Tutorial_3")
		{
			this.tutorialController.ShowTutorial(2);
		}
		// The wait trigger is checked only when TutorialManagerInFight.Instance exists.
		if (TutorialManagerInFight.Instance != null)
		{
			TutorialManagerInFight.Instance.CheckWaitTrigger();
		}
	}

	public void RaceFinishedAnimation()
	{
		if (this.finishAnimationStarted)
		{
			return;
		}
		SoundManager.Instance.PlaySound("RACE_FINISHED");
		this.finishAnimationStarted = true;
		UI.Instance.EnableHUD(false, 0.5f);
		UI.Instance.EnableButtons(false, 0.5f);
		Debug.Log(Time.realtimeSinceStartup + "\tRace Finished");
		this.handler.ClearActions();
		// Multiplayer hands the finish over to the multiplayer results and marks the animation
		// finished right away. Single player hides the placement, slides the stripe in from
		// x=2000, and fades the race text in from 0.2 s; the chained Func sets
		// finishAnimationFinished after that fade.
		if (GameManager.Instance.Settings.IsMultiplayer)
		{
			UI.Instance.ResultsMulti.AnimationFinish();
			this.finishAnimationFinished = true;
		}
		else
		{
			this.placementRoot.SetActive(false);
			this.raceFinishedStripe.SetActive(true);
			this.raceFinishedStripe.transform.localPosition = new Vector3(2000f, this.raceFinishedStripe.GetComponent<RectTransform>().anchoredPosition.y, 0f);
			this.handler.MoveTo(this.raceFinishedStripe, new Vector2(2000f, this.raceFinishedStripe.GetComponent<RectTransform>().anchoredPosition.y), new Vector3(0f, this.raceFinishedStripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.35f, Easing.EasingType.SINE_OUT);
			this.raceText.color = new Color(1f, 1f, 1f, 0f);
			this.handler.Delay(0.2f).MoveTo(this.raceText.gameObject, new Vector3(1000f, 0f, 0f), Vector3.zero, 0.4f, Easing.EasingType.SINE_OUT);
			this.handler.Delay(0.2f).FadeTo(this.raceText.gameObject, 0f, 1f, 0.4f, Easing.EasingType.SINE_OUT).Func(base.gameObject, delegate(GameObject go)
			{
				this.finishAnimationFinished = true;
			}, null, 0f, Easing.EasingType.LINEAR);
		}
	}

	private void UpdateTimePlacement()
	{
		float totalTime = MyPlayer.Me.TotalTime;
		// A personal best applies only to time trials. A time equal to the stored best also
		// counts.
		bool isPersonalBest = GameManager.Instance.Settings.raceType == GameManager.RaceType.TIMETRIAL && totalTime <= HighscoreHelper.GetBestTime(SceneManager.GetActiveScene().name);
		bool dailyChallengeFailed = DailyChallengeHelper.Instance.IsTimelimitExceeded(GameManager.Instance.PlayerCar);
		this.titleText.text = ScriptLocalization.Get("YOUR_TIME");
		this.placementText.text = Utils.HumanTime(totalTime, true, false);
		this.placementText.fontSize = 50;
		// Only the first matching label is shown, in this order: failed daily challenge, world
		// record, local record, personal best.
		if (dailyChallengeFailed)
		{
			this.titleText.text = ScriptLocalization.Get("DAILY_CHALLENGE_FAILED");
			this.placementText.gameObject.SetActive(false);
			this.personalBest.gameObject.SetActive(false);
		}
		else if (RankSystem.Instance.IsNewWorldRecord)
		{
			this.personalBest.text = ScriptLocalization.Get("NEW_WORLD_RECORD");
			this.personalBest.gameObject.SetActive(true);
		}
		else if (RankSystem.Instance.IsNewLocalRecord)
		{
			this.personalBest.text = ScriptLocalization.Get("NEW_LOCAL_RECORD");
			this.personalBest.gameObject.SetActive(true);
		}
		else if (isPersonalBest)
		{
			this.personalBest.text = ScriptLocalization.Get("PERSONAL_BEST");
			this.personalBest.gameObject.SetActive(true);
		}
		else
		{
			this.personalBest.gameObject.SetActive(false);
		}
	}

	public void PlacementAnimation(int placement)
	{
		bool isTutorial = false;
		if (TutorialManagerInFight.Instance != null && TutorialManagerInFight.Instance.isTutorial())
		{
			isTutorial = true;
		}
		if (this.placementAnimationShown)
		{
			return;
		}
		// Until the finish animation has completed, this starts it (a no-op if already started)
		// and then queues a retry. Starting it first means its ClearActions runs before the retry
		// is queued. Each retry repeats this check until finishAnimationFinished is set.
		if (!this.finishAnimationStarted || !this.finishAnimationFinished)
		{
			this.RaceFinishedAnimation();
			if (isTutorial)
			{
				// In this branch isTutorial is true, so after 3 s the delegate presses continue
				// instead of showing a placement.
				this.handler.Delay(3f).Func(base.gameObject, delegate(GameObject go)
				{
					if (isTutorial)
					{
						UI.Instance.OnContinueButton();
					}
					else
					{
						this.PlacementAnimation(placement);
					}
				}, null, 0f, Easing.EasingType.LINEAR);
				return;
			}
			// Here isTutorial is false, so after 2 s the delegate calls PlacementAnimation again
			// with the same placement.
			this.handler.Delay(2f).Func(base.gameObject, delegate(GameObject go)
			{
				if (isTutorial)
				{
					UI.Instance.OnContinueButton();
				}
				else
				{
					this.PlacementAnimation(placement);
				}
			}, null, 0f, Easing.EasingType.LINEAR);
			return;
		}
		else
		{
			// In a tutorial, a completed finish animation shows no placement.
			if (isTutorial)
			{
				return;
			}
			this.placementAnimationShown = true;
			// Multiplayer only marks the placement as shown, allows results and drops queued
			// tweens; no trophy is shown.
			if (GameManager.Instance.Settings.IsMultiplayer)
			{
				UI.Instance.CanShowResults = true;
				this.handler.ClearActions();
				return;
			}
			if (DailyChallengeHelper.Instance.IsTimelimitExceeded(GameManager.Instance.PlayerCar))
			{
				// A daily challenge over its time limit is shown as placement 4, which also
				// selects the trophy and its scale.
				placement = 4;
			}
			this.placementController.ShowTrophy(placement);
			Debug.Log(Time.realtimeSinceStartup + "\tPlacement Animation");
			this.handler.ClearActions();
			this.raceFinishedStripe.SetActive(true);
			this.placementRoot.SetActive(true);
			if (GameManager.GlobalSettings.raceType == GameManager.RaceType.TIMETRIAL || DailyChallengeHelper.Instance.IsDailyChallenge)
			{
				this.UpdateTimePlacement();
			}
			else
			{
				this.titleText.text = ScriptLocalization.Get("YOU_PLACED");
				this.placementText.text = placement.ToString() + Utils.PositionSuffix(placement);
				this.placementText.fontSize = 110;
				this.personalBest.gameObject.SetActive(false);
			}
			// The placement text starts at x=-1000 and transparent, slides to x=-276 from 0.5 s
			// and fades in from 0.7 s. The title follows the same pattern toward x=-272 from 0.35
			// s.
			this.placementText.transform.localPosition = new Vector3(-1000f, -25f, 0f);
			this.placementText.color = new Color(1f, 1f, 1f, 0f);
			this.handler.Delay(0.5f).MoveTo(this.placementText.gameObject, new Vector3(-1000f, -25f, 0f), new Vector3(-276f, -25f, 0f), 0.6f, Easing.EasingType.SINE_OUT);
			this.handler.Delay(0.7f).FadeTo(this.placementText.gameObject, 0f, 1f, 0.5f, Easing.EasingType.SINE_OUT);
			this.titleText.transform.localPosition = new Vector3(-1000f, 51f, 0f);
			this.titleText.color = new Color(1f, 1f, 1f, 0f);
			this.handler.Delay(0.35f).MoveTo(this.titleText.gameObject, new Vector3(-1000f, 51f, 0f), new Vector3(-272f, 51f, 0f), 0.7f, Easing.EasingType.SINE_OUT);
			this.handler.Delay(0.55f).FadeTo(this.titleText.gameObject, 0f, 1f, 0.7f, Easing.EasingType.SINE_OUT);
			this.trophyRenderImage.GetComponent<CanvasGroup>().alpha = 0f;
			this.trophyRenderImage.transform.localScale = Vector3.one * 1.6f;
			this.placementController.trophyBG.GetComponent<CanvasGroup>().alpha = 0f;
			// For example, placement 1 gives 0.65 + 3 × 0.05 = 0.80, placement 2 gives 0.75,
			// placement 3 gives 0.70 and placement 4 gives 0.65.
			float trophyScale = 0.65f + (float)(4 - placement) * 0.05f;
			// The background starts at 1.5 times its final size and shrinks to trophyScale over 0.4 s.
			this.placementController.trophyBG.localScale = Vector3.one * trophyScale * 1.5f;
			// The trophy image and its background both fade in and scale over 0.4 s starting at
			// 0.7 s.
			this.handler.Delay(0.7f).FadeTo(this.trophyRenderImage, 0f, 1f, 0.4f, Easing.EasingType.SINE_OUT);
			this.handler.Delay(0.7f).ScaleTo(this.trophyRenderImage, Vector3.one * 1.25f, Vector3.one, 0.4f, Easing.EasingType.SINE_OUT);
			this.handler.Delay(0.7f).FadeTo(this.placementController.trophyBG.gameObject, 0f, 1f, 0.4f, Easing.EasingType.SINE_OUT);
			this.handler.Delay(0.7f).ScaleTo(this.placementController.trophyBG.gameObject, Vector3.one * trophyScale, 0.4f, Easing.EasingType.SINE_OUT);
			// At 1 s a sound plays and, if a particle system is assigned, 40 to 59 confetti
			// particles are emitted.
			this.handler.Delay(1f).Func(base.gameObject, delegate(GameObject go)
			{
				SoundManager.Instance.PlaySound("CHEST_OPEN");
				if (this.confettiParticles != null)
				{
					this.confettiParticles.Emit(UnityEngine.Random.Range(40, 60));
				}
			}, null, 0f, Easing.EasingType.LINEAR);
			float time = 4.5f;
			// At 4.5 s the stripe is snapped to x=0, slides out to x=-2000 over 0.4 s and is
			// disabled, and then OnPlacementAnimationComplete runs.
			this.handler.Delay(time).Func(base.gameObject, delegate(GameObject go)
			{
				this.raceFinishedStripe.transform.localPosition = new Vector3(0f, this.raceFinishedStripe.GetComponent<RectTransform>().anchoredPosition.y, 0f);
			}, null, 0f, Easing.EasingType.LINEAR);
			this.handler.Delay(time).MoveTo(this.raceFinishedStripe, new Vector3(0f, this.raceFinishedStripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), new Vector2(-2000f, this.raceFinishedStripe.GetComponent<RectTransform>().anchoredPosition.y), 0.4f, Easing.EasingType.SINE_OUT).Disable(this.raceFinishedStripe).Func(base.gameObject, delegate(GameObject go)
			{
				this.OnPlacementAnimationComplete();
			}, null, 0f, Easing.EasingType.LINEAR);
			// This fade has no delay, so the race text fades out as soon as the placement sequence
			// starts.
			this.handler.FadeTo(this.raceText.gameObject, 1f, 0f, 0.3f, Easing.EasingType.SINE_OUT);
			return;
		}
	}

	private void OnPlacementAnimationComplete()
	{
		UI.Instance.CanShowResults = true;
		if (!GameManager.Instance.Settings.IsMultiplayer)
		{
			// Only single-player races finish the remaining bots here.
			GameManager.Instance.FinishBots();
		}
	}

	private void Update()
	{
		if (Race.Instance.RaceState == Race.State.STARTING)
		{
			float timeLeft = Race.Instance.TimeLeft();
			int steps = Race.Instance.StartDelay;
			// A tutorial uses one step, so only LevelStart fires (i equals steps equals 1) and no
			// numbers are shown.
			if (TutorialManagerInFight.Instance != null && TutorialManagerInFight.Instance.isTutorial())
			{
				steps = 1;
			}
			// Each step fires once, as soon as timeLeft drops to i or below; skipped time can fire
			// several steps in one frame. With StartDelay 3, LevelStart fires at 3 or less, "2" at
			// 2 or less and "1" at 1 or less, and GO comes from OnRaceStart.
			for (int i = steps; i > 0; i--)
			{
				// Index steps - i maps the highest step to slot 0. For example, with StartDelay 3,
				// i = 3 → slot 0 (LevelStart), 2 → slot 1, 1 → slot 2.
				if (timeLeft <= (float)i && !this.introCounters[steps - i])
				{
					if (i == steps)
					{
						this.LevelStart();
					}
					else
					{
						this.Countdown(i);
					}
					this.introCounters[steps - i] = true;
				}
			}
		}
	}

	private void OnRaceStart()
	{
		this.Countdown(0);
	}

	private void Countdown(int counter)
	{
		// Positive values show the number with STARTING_1, and 0 shows GO! with STARTING_2.
		if (counter > 0)
		{
			SoundManager.Instance.PlaySound("STARTING_1");
			this.countDown.GetComponent<TextMeshProUGUI>().text = counter.ToString();
		}
		else
		{
			SoundManager.Instance.PlaySound("STARTING_2");
			this.countDown.GetComponent<TextMeshProUGUI>().text = "GO!";
		}
		// Each value pops from 3x to 1.5x scale while fading in over 0.5 s.
		this.handler.ScaleTo(this.countDown, Vector3.one * 3f, Vector3.one * 1.5f, 0.5f, Easing.EasingType.SINE_OUT);
		this.handler.FadeTo(this.countDown, 0f, 1f, 0.5f, Easing.EasingType.SINE_OUT);
		if (counter == 0)
		{
			// After GO, the start stripe waits 0.5 s, slides out to x=-2000 and is disabled, and
			// then the HUD is enabled.
			this.handler.Delay(0.5f).MoveTo(this.startStripe, new Vector3(-2000f, this.startStripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.5f, Easing.EasingType.SINE_IN).Disable(this.startStripe).Func(base.gameObject, delegate(GameObject go)
			{
				UI.Instance.EnableHUD(true, 0.5f);
			}, null, 0f, Easing.EasingType.LINEAR);
		}
	}
}
