/*
 * Bridges the game to the native Android reporting library and collects one race report at a time.
 * The first instance becomes Instance, loads the Java helper classes, sends a resume event,
 * subscribes to race, matchmaking, rank, pause-menu and network-stats events, and fills RaceData
 * with defaults. Each handler writes its fields into RaceData and calls UploadData, which adds
 * player details, sends the pairs joined by "&" to the race data table through Event, and resets
 * RaceData to defaults. Other report classes reach the native side through uploadInfoCData and
 * GetNetworkType.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

public class InfocNativeUtil : MonoBehaviour
{

    /// <summary>
    /// Set only by the first instance to wake; every handler and public helper returns early while
    /// it is null.
    /// </summary>
    public static	InfocNativeUtil	Instance = null;
    public AndroidJavaObject instance_context;
    public AndroidJavaClass infoc_unity;
    public AndroidJavaClass infoc_utils;
    public AndroidJavaClass infoc_common;
    /// <summary>
    /// Shared by all handlers between uploads; values are boxed ints or strings, and
    /// SetDefaultValues puts every key back after each upload.
    /// </summary>
    private Dictionary<string, object> RaceData =new Dictionary<string, object>();

    /// <summary>
    /// Values are the ints sent as network; declaration order does not follow the numbers, e.g.
    /// NETWORK_TYPE_WIFI is 3 and NETWORK_TYPE_4G is 5.
    /// </summary>
    public enum InfocNetType{
        NETWORK_TYPE_UNKNOWN	= 0, 
        NETWORK_TYPE_2G			= 1, 
        NETWORK_TYPE_3G			= 2, 
        NETWORK_TYPE_4G			= 5, 
        NETWORK_TYPE_WIFI		= 3, 
        NETWORK_TYPE_NONE		= 4
    }

    void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// Removes the handlers added in OnAwake so events raised after this object is gone do not call
    /// into it.
    /// </summary>
    void OnDestroy()
    {
        Race.OnRaceStart -= OnRaceStart;
        Race.OnRaceEnd -= OnRaceEnd;
        MultiplayerHelper.OnConnectionDropped -= OnConnectionFail;
        MultiplayerHelper.OnJoinRoomFailed -= OnFailedToConnect;
        RankSystem.OnRankUpdate -= OnRankUpdate;
        MatchMakingController.OnLeftMatchmaking -= OnLeftMatchmaking;
        PauseMenu.OnExit -= new Action(OnExitButton);
        PauseMenu.OnRestart -= new Action(OnRestartButton);
        NetHandler.OnReceiveStats -= new Action<string, string>(OnReceiveStats);
    }

    /// <summary>
    /// The class handles are set before the closing Event call because Event uses infoc_unity.
    /// </summary>
    private void InitGame()
    {
        Debug.Log("InfoC SDK Init");
        infoc_unity = new AndroidJavaClass("com.cmplay.kinfoc.report.UnityInfocUtil");
        infoc_utils = new AndroidJavaClass("com.cmplay.kinfoc.report.NetUtil");
        infoc_common = new AndroidJavaClass("com.cmplay.kinfoc.report.KInfocCommon");
        Event("onResume");
    }

    /// <summary>
    /// Later instances change nothing, so handlers are subscribed once and RaceData keeps the first
    /// instance's state.
    /// </summary>
    void OnAwake() {
        if (null == Instance) {
            Instance = this;
            //初始化
            InitGame();


            Race.OnRaceStart += OnRaceStart;
            Race.OnRaceEnd += OnRaceEnd;
            MultiplayerHelper.OnConnectionDropped += OnConnectionFail;
            MultiplayerHelper.OnJoinRoomFailed += OnFailedToConnect;
            RankSystem.OnRankUpdate += OnRankUpdate;
            MatchMakingController.OnLeftMatchmaking += OnLeftMatchmaking;
            PauseMenu.OnExit += new Action(OnExitButton);
            PauseMenu.OnRestart += new Action(OnRestartButton);
            NetHandler.OnReceiveStats += new Action<string, string>(OnReceiveStats);

            // Defaults must exist before any handler runs, since OnRankUpdate unboxes race_mode
            // without checking the key.
            SetDefaultValues();
        }
    }

    void OnRestartButton()
    {
		if (null == Instance) {
			return;
		}

        // Restarts in multiplayer send nothing.
        if (!GameManager.GlobalSettings.IsMultiplayer)
        {
            if (GameManager.currentCupTrack != null)
            {
                // showId is offset by one so that 0 can stay the value for no cup track, e.g.
                // showId 0 is sent as map_index 1.
                RaceData["map_index"] = GameManager.currentCupTrack.showId + 1;
            }

            RaceData["race_status"] = 5;	// restart
            UploadData();
        }
    }
    /*
     * 主动退出比赛
     * */
    void OnExitButton()
    {
		if (null == Instance) {
			return;
		}

        if (GameManager.currentCupTrack != null)
        {
            RaceData["map_index"] = GameManager.currentCupTrack.showId + 1;
        }

        RaceData["race_status"] = 4;	// exit_race
        UploadData();
    }

    string HumanTime(float seconds)
    {
        int minute = (int)(seconds / 60);
        seconds -= minute * 60;
        return minute + ":" + seconds;
    }

    /// <summary>
    /// Result fields shared by OnRaceEnd and OnRankUpdate; status 1 needs at least one career star,
    /// otherwise 7, and result_time drops the fraction, e.g. 83.7 seconds becomes 83.
    /// </summary>
    void SetRaceStats()
    {
		if (null == Instance) {
			return;
		}

        float timer = MyPlayer.Me.TotalTime;
        int nStar = GameManager.Instance._nPassCareerStar;
        RaceData["race_status"] = (nStar > 0) ? 1 : 7;	// finish || isdnf
        RaceData["result_rank"] = MyPlayer.Me.Placement + 1;
        RaceData["result_time"] = (int)timer;
    }

    void OnRaceEnd()
    {
		if (null == Instance) {
			return;
		}
        // Racing league races are not reported from here.
        if (GameManager.GlobalSettings.raceType != GameManager.RaceType.RACINGLEAGUE)	// 不是比赛模式
        {
            SetRaceStats();

            if (GameManager.currentCupTrack != null)
            {
                // Read with a default of 0 from the per-track counter keyed by trackID.
                int playNum = CloudPlayerPrefs.Instance.GetInt("career_play_num_" + GameManager.currentCupTrack.trackID, 0);

                if (GameManager.Instance._bIsFirstPassCareer)
                {
                    RaceData["first_pass"] = 1;
                }
                else
                {
                    RaceData["first_pass"] = 0;
                }

                RaceData["first_pass_times"] = playNum;
                RaceData["result_star"] = GameManager.Instance._nPassCareerStar;
                RaceData["map_index"] = GameManager.currentCupTrack.showId + 1;
            }
            else
            {
                RaceData["map_index"] = 0;
            }

            RaceData["nitro_usage"] = Race.Instance.NitroUsage;

            // Truncated after dividing by 0.33, e.g. a collection of 1.0 gives 3 and 0.5 gives 1.
            int nitroCollection = (int)(Race.Instance.FloatNitroCollection / (float)(0.33));
            RaceData["nitro_collection"] = nitroCollection;
            UploadData();
        }
    }

    void OnRankUpdate(int deltaRank)
    {
		if (null == Instance) {
			return;
		}

        SetRaceStats();

        // race_mode is always written as an int by OnRaceStart or SetDefaultValues, so the
        // unboxing cast holds; trophies are sent only for mode 1 and are 0 otherwise.
        RaceData["result_trophy"] = ((int)RaceData["race_mode"] == 1) ? deltaRank : 0;
        RaceData["result_totaltrophy"] = MyPlayer.Me.Rank;

        RaceData["nitro_usage"] = Race.Instance.NitroUsage;

        int nitroCollection = (int)(Race.Instance.FloatNitroCollection / (float)(0.33));
        RaceData["nitro_collection"] = nitroCollection;
        // Cleared to 0 for every rank update, whatever track was played.
        RaceData["map_index"] = 0;
        UploadData();
    }

    void OnLeftMatchmaking()
    {
		if (null == Instance) {
			return;
		}

        // A stored fail status of 2 suppresses the giveup report; a missing key counts as not
        // failed.
        if (!RaceData.ContainsKey("waiting_status") || (int)RaceData["waiting_status"] != 2)
        {
            RaceData["waiting_status"] = 4;	// giveup
            UploadData();
        }
    }

    void OnFailedToConnect()
    {
		if (null == Instance) {
			return;
		}

        // In the main menu the failure belongs to matchmaking and goes to waiting_status; in any
        // other scene it is a race failure.
        if (SceneManager.GetActiveScene().name == Singleton.mainmenuScene)
        {
            RaceData["waiting_status"] = 2;	// fail
        }
        else
        {
            RaceData["race_status"] = 2;	// fail
        }

        if (GameManager.currentCupTrack != null)
        {
            RaceData["map_index"] = GameManager.currentCupTrack.showId + 1;
        }

        UploadData();
    }

    /// <summary>
    /// Same reporting as OnFailedToConnect, wired to a dropped connection instead of a failed room
    /// join.
    /// </summary>
    void OnConnectionFail()
    {
        if (null == Instance) {
            return;
        }
        if (SceneManager.GetActiveScene().name == Singleton.mainmenuScene)
        {
            RaceData["waiting_status"] = 2;	// fail
        }
        else
        {
            RaceData["race_status"] = 2;	// fail
        }

        if (GameManager.currentCupTrack != null)
        {
            RaceData["map_index"] = GameManager.currentCupTrack.showId + 1;
        }

        UploadData();
    }

    void SetBasicData()
    {
		if (null == Instance) {
			return;
		}

		// Any exception while reading player details is swallowed so the upload still goes out;
		// fields not yet written keep their defaults, e.g. player_level stays 0 without a current
		// level.
		try 
		{
			RaceData["uptime"] = Utils.Timestamp();//UNIXTime
			RaceData["player_id"] = PlayerHelper.GetID;
			RaceData["player_name"] = Profile.GetProfile().GetUsername();

			if (ExperienceManager.Instance != null && ExperienceManager.Instance.currentExpLevel != null)
			{
				RaceData["player_level"] = ExperienceManager.Instance.currentExpLevel.currentLevel;
			}
		} catch {}
    }

    /// <summary>
    /// Fills the pre-race fields only; nothing is uploaded here, so these values wait in RaceData
    /// until an end, rank, exit or failure handler sends them.
    /// </summary>
    void OnRaceStart()
    {
		if (null == Instance) {
			return;
		}

        RaceData["waiting_status"] = 1;	// succ
        RaceData["track"] = LevelManager.Instance.GetSceneConfig(GameManager.GlobalSettings.SceneName).friendlyName;

        CarInfo carinfo = CarManager.Instance.GetCarByName(GameManager.GlobalSettings.CarName);
        RaceData["car_name"] = carinfo.carDisplayName;

        int upgradeCount;
        // Daily challenges take the count from the car's own info; other modes ask CarManager by
        // car name.
        if (DailyChallengeHelper.Instance.IsDailyChallenge)
        {
            upgradeCount = carinfo.TotalUpgradeCount;
        }
        else
        {
            upgradeCount = CarManager.Instance.GetTotalUpgradeCount(GameManager.GlobalSettings.CarName);
        }
        RaceData["car_upgradecount"] = upgradeCount;
        RaceData["player_amount"] = GameRoom.CurrentRoom.TotalPlayerCount;	// contains me

        // A race type not listed leaves race_mode at its default 0.
        switch (GameManager.Instance.Settings.raceType)
        {
            case GameManager.RaceType.RACINGLEAGUE:
                RaceData["race_mode"] = 1;//RACINGLEAGUE
                break;
            case GameManager.RaceType.DAILYCHALLENGE:
                RaceData["race_mode"] = 5;//DAILYCHALLENGE
                break;
            case GameManager.RaceType.TIMETRIAL:
                RaceData["race_mode"] = 3;//TIMETRIAL
                break;
            case GameManager.RaceType.SINGLERACE:
                RaceData["race_mode"] = 4;//SINGLERACE
                break;
            case GameManager.RaceType.CUSTOMRACE:
                RaceData["race_mode"] = 2;//CUSTOMRACE
                break;
            case GameManager.RaceType.CUP_TRACK:
                RaceData["race_mode"] = 6;//CUP
                break;
        }

        RaceData["start_time"] = Utils.Timestamp();///UNIXTime

        RaceData["waiting_time"] = MatchmakingHelper.Instance.SearchTime;
        RaceData["race_id"] = MatchmakingHelper.Instance.GameId;
    }

    /// <summary>
    /// Forwards a static call with the given method name and arguments to the native UnityInfocUtil
    /// class after logging it; infoc_unity must already be set by InitGame.
    /// </summary>
    public void Event(string eventName, params object[] args)
    {
        Debug.Log("infoc " + eventName + Utils.GetStringList(args));
        infoc_unity.CallStatic(eventName, args);
    }

    /// <summary>
    /// Called when app is paused or unpaused.
    /// </summary>
    /// <param name="isPause">True if paused, false if unpaused.</param>
    void OnApplicationPause(bool isPause)
    {
		if (null == Instance) {
			return;
		}

        if (isPause) {
            Event("onPause");
        } else {
            Event("onResume");
        }
    }

    /// <summary>
    /// Called when app is closed.
    /// </summary>
    void OnApplicationQuit()
    {
        if (null == Instance) {
            return;
        }

        Event("onGameExit");

        // Main menu with matchmaking in progress reports waiting status 3; any other scene reports
        // race status 3; the main menu without matchmaking sends nothing.
        bool isMainMenu = (SceneManager.GetActiveScene().name == Singleton.mainmenuScene);
        if (GameManager.currentCupTrack != null)
        {
            RaceData["map_index"] = GameManager.currentCupTrack.showId + 1;
        }

        if (isMainMenu && MatchmakingHelper.Instance.IsMatchmaking)
        {
            RaceData["waiting_status"] = 3;	// enforce exit
            UploadData();
        }
        else if (!isMainMenu)
        {
            RaceData["race_status"] = 3;	// told user app will exit
            UploadData();
        }
    }

    /// <summary>
    /// Single exit point for race reports: adds time and player details, joins pairs such as
    /// race_status=1&amp;map_index=2, and sends them. RaceData is reset afterwards so fields from
    /// this report do not leak into the next.
    /// </summary>
    void UploadData()
    {
		if (null == Instance) {
			return;
		}

        SetBasicData();

        List<string> keyvalues = new List<string>();
        foreach (KeyValuePair<string,object> kvp in RaceData) {
            keyvalues.Add (kvp.Key + "=" + kvp.Value);
        }
        Event("reportNeituiSdkApp", SingletonHolder.instance_context, "skidstorm_games_racedata", String.Join ("&", keyvalues.ToArray()), true);
        SetDefaultValues();
    }

    void SetDefaultValues()
    {
		if (null == Instance) {
			return;
		}


        // network is read only here, so each report carries the type captured at the previous
        // reset or at startup.
        RaceData["uptime"] = 0;
        RaceData["network"] = Instance.GetNetworkType();
        RaceData["player_id"] = string.Empty;
        RaceData["player_name"] = string.Empty;
        RaceData["player_level"] = 0;

        RaceData["waiting_status"] = 0;
        RaceData["waiting_time"] = 0;

        RaceData["race_id"] = string.Empty;
        RaceData["race_mode"] = 0;
        RaceData["start_time"] = 0;
        RaceData["track"] = string.Empty;
        RaceData["car_name"] = string.Empty;
        RaceData["car_upgradecount"] = 0;
        RaceData["player_amount"] = 0;

        RaceData["race_status"] = 0;
        RaceData["result_rank"] = 0;
        // These three keep 10000 unless OnRaceEnd writes them for a cup track.
        RaceData["result_star"] = 10000;
        RaceData["first_pass"]=10000;
        RaceData["first_pass_times"]=10000;
        RaceData["result_time"] = 0;
        RaceData["result_trophy"] = 0;
        RaceData["result_totaltrophy"] = 0;
        RaceData["nitro_usage"] = 0;
        RaceData["nitro_collection"] = 0;
        RaceData["map_index"] = 0;

    }

    /// <summary>
    /// Stats rows from NetHandler are forwarded under their own table name with the network type
    /// and Android id appended, e.g. content "a=1" becomes "a=1&amp;network=3&amp;openudid="
    /// followed by the id.
    /// </summary>
    void OnReceiveStats(string table, string content)
    {
		if (null == Instance) {
			return;
		}

        int nNetworkType = GetNetworkType ();
        string strAndroidId = GetAndroidId ();
        content = content + "&network=" + nNetworkType;
        content = content + "&openudid=" + strAndroidId;
        Debug.Log("NetSDK stats, " + table + ": " + content);
        Event("reportNeituiSdkApp", SingletonHolder.instance_context, table, content, true);
    }

    /// <summary>
    /// Returns -1 when no instance exists; otherwise asks the native NetUtil, passing the current
    /// activity.
    /// </summary>
    public int GetNetworkType(){
		if (null == Instance) {
			return -1;
		}
        return infoc_utils.CallStatic<int>("getNetworkState",SingletonHolder.instance_context);
    }

    public string GetAndroidId(){
		if (null == Instance) {
			return "-1";
		}
        return infoc_common.CallStatic<string> ("getAndroidId", SingletonHolder.instance_context);
    }

    /// <summary>
    /// Entry used by other report classes; sends an already joined string under the given table.
    /// </summary>
    public void uploadInfoCData(string tableName, string content){
		if (null == Instance) {
			return;
		}
        Event("reportNeituiSdkApp", SingletonHolder.instance_context, tableName, content, true);

    }
}

/// <summary>
/// Reads the current activity from UnityPlayer once, the first time instance_context is used, and
/// shares it with every native call above.
/// </summary>
static class SingletonHolder{
    public static AndroidJavaObject instance_context;
    static SingletonHolder()
    {
        using ( AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
        {
            instance_context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

    }
}
