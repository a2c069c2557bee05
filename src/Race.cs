/*
 * Runs one race as a singleton state machine, WAITING to STARTING to STARTED to FINISHED, advanced
 * each frame in Update. The start moment lives in the room metadata as startAt, and the countdown
 * is startAt minus the server time. Static events tell other components about countdown, start,
 * finish and reset. Awake subscribes to lap, disconnect, tutorial and pause-exit events, and
 * OnDestroy unsubscribes, applies ranked disconnect penalties, picks the menu popup and leaves the
 * room. SyncData is a plain holder for a car's networked state and its extrapolation endpoints.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Race : MonoBehaviour {		
	public static event Action<ArcadeCarController, float> OnPlayerFinished;
	public static event Action OnResetGame;
	public static event Action OnRaceStart;
	public static event Action OnRaceEnd;
	public static event Action<float> OnCountdownStart;
	public static event Action<int> OnCareerRaceCompleted;
	public static event Action OnCustomRaceEnd;
    /// <summary>
    /// Set by onActiveExit through PauseMenu.OnExit and read by OnDestroy, which then picks
    /// ACTIVEEXIT instead of DISCONNECT for an unfinished non-ranked multiplayer race. It is
    /// cleared afterwards.
    /// </summary>
    private bool m_bActiveExit = false;

    public static Race Instance { get; private set; }

	public State RaceState { get; private set; }
	public float Timer { get; private set; }
	public float ProcessTimer { get; private set; }
	/// <summary>
	/// Reads return 0 when there is no room. The setter writes straight to CurrentRoom, so it needs
	/// a room. The value is stored as a double and exposed as a decimal.
	/// </summary>
	public decimal startAt { // Don't rename, need for DataChache
		get {
			if(GameRoom.CurrentRoom == null) { return 0; }
			return (decimal) GameRoom.CurrentRoom.Metadata.GetDouble("startAt", 0d);
		}
		set {
			GameRoom.CurrentRoom.SetMetadataItem("startAt", (double)value);
		}
	}

	/// <summary>
	/// Counts physics steps while STARTED. Because the sum is cast back to ushort, it wraps to 0
	/// after 65535.
	/// </summary>
	public ushort FrameNumber { get; private set; }

	public decimal RaceStartedAt { get; private set; }
	public int StartDelay = 5;
	public float FinishTimeLimit = 16; // Last player has 16 seconds to finish
	public int NitroUsage { get; set; }
	public float FloatNitroCollection{ get; set; }

	// bool used in multiplayer mode, except acceleration time
	private bool bIsCallBack = false;
	/// <summary>
	/// Holds realtimeSinceStartup while paused, then the length of the pause after resuming. Update
	/// adds it once to ProcessTimer.
	/// </summary>
	private float DevTimer = 0.0f;

	/// <summary>
	/// Every subscription made here has a matching unsubscribe in OnDestroy, so the static events
	/// never keep calling a destroyed race.
	/// </summary>
	private void Awake() {
		Instance = this;   // singleton

		Timer = 0;
		RaceState = State.WAITING;
		ProcessTimer = 0.0f;
		DevTimer = 0.0f;
		bIsCallBack = false;

		LapCheck.OnFinishedLap += OnFinishedLap;	// register callback function
		MultiplayerHelper.OnDisconnected += OnDisconnected;
        TutorialController.OnTutorialClose += OnTutorialClose;
        PauseMenu.OnExit += onActiveExit;
	}

	public void addPlayerTimeFromNet(float lDiffTime)
	{
		ProcessTimer += lDiffTime;
	}

	void OnDestroy() {										   
		LapCheck.OnFinishedLap -= OnFinishedLap;	// unregister callback function
		MultiplayerHelper.OnDisconnected -= OnDisconnected;
        TutorialController.OnTutorialClose -= OnTutorialClose;
        PauseMenu.OnExit -= onActiveExit;

		// Penalties apply only to a ranked game whose rank result has not arrived. In league 1
		// nothing is charged. Above league 1 a free disconnect is spent if any are left; otherwise
		// the penalty is added. Example: rank 20 with the default -30 gives max(0, -10) = 0.
		if (GameManager.Instance.Settings.IsMultiplayer) {
			if (RankSystem.Instance.IsRankedGame) {
				if (!RankSystem.Instance.RankReceived) {
					// Check not league 1 and no daily free disconnects left
					if((LeagueManager.Instance.GetCurrentLeague().leagueNumber > 1) 
                        && (EconomyHelper.GetFreeDisconnects().getValue() <= 0)) {
						int matchmakingPenalty = CloudPlayerPrefs.SharedInstance.GetInt("matchmakingPenalty", -30);
						
						// don't make it negative and add penalty to rank
						Profile profile = Profile.GetProfile();
						int rank = System.Math.Max(0, profile.root.GetInt("rank", 0) + matchmakingPenalty);
						profile.root["rank"] = rank;
                        MyPlayer.Me.Rank = rank;

						DailyChallengeHelper.Instance.OnRankUpdate(matchmakingPenalty);
                    }
					else if (LeagueManager.Instance.GetCurrentLeague().leagueNumber > 1) {
						EconomyHelper.UseFreeDisconnect();
					}
					

					// Remove menu popup from disconnect reasons
					MenuStateController.popupType = MenuStateController.MenuPopup.RANK_PENALTY;

					//api: 检查是否有刷分者
					if (Backend.YouAreCheat) {
						MenuStateController.popupType = MenuStateController.MenuPopup.CHECKCHEAT;
					} else {
						MenuStateController.popupType = MenuStateController.MenuPopup.DISCONNECT;
					}

					Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Connection, 3, 3);
				}
			} else {
				// Non-ranked multiplayer shows a popup only when leaving before the race finished.
				if(RaceState != State.FINISHED) {
					if (m_bActiveExit == true) {
						MenuStateController.popupType = MenuStateController.MenuPopup.ACTIVEEXIT;
					} else {
						MenuStateController.popupType = MenuStateController.MenuPopup.DISCONNECT;
					}
				}
			}
		}
        m_bActiveExit = false;

		MultiplayerHelper.RemoveBots();
		MultiplayerHelper.ClearMetadata();

		// Only if not multiplayer mode or not finished race
		if(!GameManager.GlobalSettings.IsMultiplayer || GameManager.Instance.Settings.raceType != GameManager.RaceType.CUSTOMRACE || RaceState != State.FINISHED) {
			// Only trigger this when the game room is created
			if(GameRoom.CurrentRoom != null) {
				VallaNex.ChatClient.Instance.LeaveRoom(GameRoom.CurrentRoom.ID);
			}

			MultiplayerHelper.Disconnect();

			if (GameManager.Instance.Settings.raceType == GameManager.RaceType.CUSTOMRACE)
				MenuStateController.MenuRoot = MenuStateController.multiPlayerLinked;
		}
	}

    /// <summary>
    /// In single player this moves RaceStartedAt to StartDelay seconds after the current server
    /// time; startAt itself is unchanged.
    /// </summary>
    private void OnTutorialClose() {
        if (!GameManager.GlobalSettings.IsMultiplayer)
            RaceStartedAt = MultiplayerHelper.ServerTime + StartDelay;
    }

	private void OnDisconnected() {
		Debug.Log ("race disconnect");
		if (GameManager.Instance.Settings.IsMultiplayer){
			// A ranked game whose rank was already received stays in the scene; any other
			// multiplayer disconnect reloads the main menu.
			if(!RankSystem.Instance.IsRankedGame || !RankSystem.Instance.RankReceived) {
				MenuStateController.Initialize = true;
				SceneManager.LoadScene(Singleton.mainmenuScene);
			}
		}
	}

	private void FixedUpdate() {
		if(RaceState == State.STARTED) {
			FrameNumber = (ushort) (FrameNumber + 1);
		}
	}
	
	// Tells the server milstones
	private void StartAt(decimal time) {
		// The WAITING guard makes repeated calls harmless. Example: server time 100 and StartDelay
		// 5 give startAt 105, so OnCountdownStart receives 5.
		if (RaceState == State.WAITING) {
			startAt = time;
			RaceState = State.STARTING;
			Timer = 0;
			RaceStartedAt = startAt;
			OnCountdownStart?.Invoke(TimeLeft());
			Debug.Log("Start race @ "+startAt);
			if(MultiplayerHelper.JoinRoomType == MultiplayerHelper.MultiplayerMenuType.USER_SELECT) {
				Backend.Instance.reportMatchCurrentStage(MatchmakingHelper.Instance.GameId, 3);
			}
		}
	}

	private void Update() {
		// Exit if not in a room
		if(GameRoom.CurrentRoom == null) {
			return;
		}

		// While a single-player game is paused, startAt moves forward by real time, so the
		// countdown does not run out during the pause.
		if(!GameManager.Instance.Settings.IsMultiplayer && Time.timeScale == 0) {
			startAt = startAt + (decimal)Time.unscaledDeltaTime;
		}

		// Timer runs in every state and is reset at the countdown, at the race start, at the first
		// finish and at the race end, so it measures a different span in each phase.
		Timer += Time.deltaTime;
		{
			if (RaceState == State.WAITING) {
				// Single player sets its own start time once all players are ready. Multiplayer
				// waits until a positive startAt appears in the room metadata and adopts it.
				if(!GameManager.Instance.Settings.IsMultiplayer) {
					if(GameRoom.CurrentRoom.IsAllReady) {
						// Tell the game room when you will start the race
						StartAt(MultiplayerHelper.ServerTime + StartDelay);
					}
				} else {					
					if(startAt > 0) {
						StartAt(startAt);
					}
				}	
			} else if(RaceState == State.STARTING) {
				if (TimeLeft() <= 0.0) {
					StartRace();
				}
			} else if (RaceState == State.STARTED) { 
				ProcessTimer += Time.deltaTime;

				// for adjust player time
				if(GameManager.GlobalSettings.IsMultiplayer) {
					// After a resume, the paused duration is added once to ProcessTimer and to
					// online bots, then cleared.
					if(bIsCallBack == true) {
						ProcessTimer += DevTimer;
						updateAiPlayerTime(DevTimer);
						DevTimer = 0.0f;
						bIsCallBack = false;	   // reset callback flag
					}
				}

				if (!GameManager.Instance.Settings.GhostViewMode) {
					// anyoneFinished latches the first finish and resets Timer, so in multiplayer
					// the race ends FinishTimeLimit seconds (16 by default) after the first
					// finisher unless everyone finishes sooner.
					if(!anyoneFinished && GameRoom.CurrentRoom.AnyPlayerFinished) {
						anyoneFinished = true;
						Timer = 0;

					}
					// Check if all finished or player count is fewer than two and the count up is done
					if(GameRoom.CurrentRoom.IsAllFinished() || (GameRoom.CurrentRoom.AnyPlayerFinished && Timer >= FinishTimeLimit && GameManager.GlobalSettings.IsMultiplayer)) {
						Debug.Log("Finish race: All finished: " + GameRoom.CurrentRoom.IsAllFinished() + ", Timer: " + Timer.ToString("0.00"));
						FinishRace();

						if(GameManager.Instance.Settings.raceType == GameManager.RaceType.CUSTOMRACE) {
							OnCustomRaceEnd?.Invoke();
						}else if( GameManager.Instance.Settings.raceType == GameManager.RaceType.RACINGLEAGUE) {
							NetCheckData.uploadData();
						}
					
					} else if (RankSystem.Instance.IsRankedGame && !MultiplayerHelper.IsInRoom && MyPlayer.Me.IsFinished) {					// If no opponents, finish on your own when finished
						Debug.Log("Finish race: Player finished: " + MyPlayer.Me.IsFinished + ", connected: " + MultiplayerHelper.IsInRoom);
						FinishRace();

						if (GameManager.Instance.Settings.raceType == GameManager.RaceType.RACINGLEAGUE) { 
							NetCheckData.uploadData();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns early unless the race type is RACINGLEAGUE, but it goes on when GameManager.Instance
	/// is null. Only online bots with a car and an AI controller are updated.
	/// </summary>
	private void updateAiPlayerTime(float fDevTimer) {
		if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE) {
			return;  
		}
		if(GameRoom.CurrentRoom == null) {
			return;
		}
		if(GameRoom.CurrentRoom.Players == null) {
			return;
		}
		foreach(var playerIter in GameRoom.CurrentRoom.Players) {	// Update non-local player steer
			if(playerIter == null) {
				continue;
			}
			if(playerIter.PlayerType != MyPlayer.Type.ONLINE_BOT) {
				continue;
			}
			if(playerIter.Car == null) {
				continue;
			}
			if(playerIter.Car.aiController == null) {
				continue;
			}
			playerIter.Car.aiController.updateAiPlayerTime(fDevTimer);
		}
	}

	private void OnFinishedLap(LapCheck lapcheck) {
		Debug.Log("Lap " + lapcheck.CurrentLap + " for " + lapcheck.car.name + " = " + lapcheck.TotalTime);

		// Laps are ignored after the race finished, for a local player who already finished, and
		// beyond the configured lap count.
		if(RaceState == State.FINISHED || (lapcheck.car.IsPlayer() && MyPlayer.Me.IsFinished) || lapcheck.CurrentLap > GameManager.Instance.Settings.LapCount) {
			return;
		}
		
		LapTime(lapcheck.car, lapcheck.TotalTime, lapcheck.CurrentLap);
	}
	
	public void LapTime(ArcadeCarController car, float totalTime, int lap) {
		if (car == null) {
			Debug.LogError("Trying to add laptime to null car");
			return;
		}
		Debug.Log("Total time (lap: " + lap + ") for " + car.GetUsername() + " ("+ car.name + "): " + totalTime.ToString("0.00"));
		// With LapCount 3, lap 3 fires OnPlayerFinished.
		if(lap >= GameManager.Instance.Settings.LapCount) {
			// Tell the game room when you finish
			OnPlayerFinished?.Invoke(car, totalTime);			
		}		
	}

	public void ResetGame() {
		// Only for single player/bot matches
		if (GameManager.Instance.Settings.IsMultiplayer) {
			// Multiplayer races cannot be reset; single-player resets clear the counters and start
			// a new countdown at once.
			return;
		}

		OnResetGame?.Invoke();
		
		NitroUsage = 0;
		FloatNitroCollection = 0f;
		FrameNumber = 0;

		RaceState = State.WAITING;
		Timer = 0;
		ProcessTimer = 0.0f;
		DevTimer = 0.0f;
		bIsCallBack = false;

		StartAt(MultiplayerHelper.ServerTime + StartDelay);
	}

	public void StartRace() {
		Timer = 0;
		NitroUsage = 0;
		FloatNitroCollection = 0f;
		RaceState = State.STARTED;
		OnRaceStart?.Invoke();		
	}
	
	bool anyoneFinished = false;
	/// <summary>
	/// The STARTED guard makes repeat calls no-ops. The career flags are cleared before
	/// FinishCareerRace sets them again, and OnRaceEnd fires last.
	/// </summary>
	public void FinishRace() {
		if(RaceState == State.STARTED) { 
			RaceState = State.FINISHED;
			Timer = 0;

			if (MyPlayer.Me.IsMaster)
				startAt = 0;

	        GameManager.Instance._bIsFirstPassCareer = false;
	        GameManager.Instance._nPassCareerStar = 0;
	        FinishCareerRace();

	        OnRaceEnd?.Invoke();
		}
    }

    public void FinishCareerRace() {
		if (GameManager.currentCupTrack != null) {
			// Placement is converted to 1-based. Each ghost whose time the player beat adds one
			// star.
			int nPlacement = MyPlayer.Me.Placement + 1;
			int nStar = 0;

			if (GameManager.GlobalSettings.Ghosts != null) {
				for (int i = 0; i < GameManager.GlobalSettings.Ghosts.Length; i++) {
					if (MyPlayer.Me.TotalTime < GameManager.GlobalSettings.Ghosts[i].time) {
						nStar += 1;
					}
				}
			}

            if (nPlacement <= 3)
				OnCareerRaceCompleted?.Invoke(GameManager.currentCupTrack.trackID);

			int nTrackTotalStar = LevelManager.Instance.GetTrackStars(GameManager.currentCupTrack.trackID);
			int nTrackCurStar = 0;
			if (nPlacement >= 1) {
				// Placement stars are 3 for first, 2 for second, 1 for third and 0 below. Example:
				// second place beating one ghost gives 2 + 1 = 3.
				nTrackCurStar = Mathf.Clamp(4 - nPlacement, 0, 3) + nStar;
			}

			GameManager.Instance._nPassCareerStar = nTrackCurStar;
			// First pass means the track had no stars before and now has some.
			if (nTrackTotalStar == 0 && nTrackCurStar > 0) {
				GameManager.Instance._bIsFirstPassCareer = true;
			}
			int playNum = CloudPlayerPrefs.Instance.GetInt("career_play_num_" + GameManager.currentCupTrack.trackID, 0) + 1;
			CloudPlayerPrefs.Instance.SetInt("career_play_num_" + GameManager.currentCupTrack.trackID, playNum);
			// For showId 4 a win stores a play count of 6 and completes the track with 3 stars.
			// Any other result stores 0 and completes it with placement 4 and no stars.
			if (GameManager.currentCupTrack.showId == 4) {
				if (nPlacement == 1) {
					CloudPlayerPrefs.Instance.SetInt("career_play_num_" + GameManager.currentCupTrack.trackID, 6);
					LevelManager.Instance.CompleteTrack(GameManager.currentCupTrack, nPlacement, 3);
				} else {
					CloudPlayerPrefs.Instance.SetInt("career_play_num_" + GameManager.currentCupTrack.trackID, 0);
					LevelManager.Instance.CompleteTrack(GameManager.currentCupTrack, 4, 0);
				}
			} else {
				// Other tracks get only the ghost stars here, while _nPassCareerStar also includes
				// the placement stars.
				LevelManager.Instance.CompleteTrack(GameManager.currentCupTrack, nPlacement, nStar);
			}
		}
    }

	public float TimeLeft() {
        // Seconds until startAt on the server clock; it goes negative once the start has passed.
        return (float)(startAt - MultiplayerHelper.ServerTime);
    }

    //turn off menu popup when active exit;
    public void onActiveExit() {
        m_bActiveExit = true;
    }
	// ------------------------------------------------------------------------------------------------------------------------> Datatypes

	public enum State {
		/// <summary>
		/// StartAt moves the race to STARTING, StartRace to STARTED and FinishRace to FINISHED;
		/// ResetGame sets it back to WAITING.
		/// </summary>
		WAITING,
		STARTING,
		STARTED,
		FINISHED
	}

	private void OnApplicationPause( bool pause ) {
		if(pause) {
			// Example: a pause at 50.0 and a resume at 62.5 leave DevTimer at 12.5.
			DevTimer = Time.realtimeSinceStartup;
		} else {
			bIsCallBack = true;
			if(DevTimer > 0.0f) {
				DevTimer = Time.realtimeSinceStartup - DevTimer;
			}
		}
	}
}

/// <summary>
/// A car's received network state plus extrapolation endpoints; MultiplayerVisualization reads
/// position, positionTo and rotationTo.
/// </summary>
public class SyncData
{
	public Vector3 position;
	public Vector3 velocity;
	public Quaternion rotation;
	public Vector3 angularVelocity;
	public float velocityMagnitude = 0;
	public float steerInput = 0;
	public bool drifting = false;
	public bool boosting = false;
	public bool sleeping = false;
	public float acceleration = 0;
	// Network send data end
	public double timeStamp = 0;
	public float networkDelay = 0; 
	public float delayScalar = 0;
	public Vector3 positionFrom = Vector3.zero;
	public Quaternion rotationFrom = Quaternion.identity;
	public Vector3 positionTo = Vector3.zero;
	public Quaternion rotationTo = Quaternion.identity;
	public bool used = false;
}
