/*
 * Runs the matchmaking screen. On enable it resets its flags, restarts matchmaking and starts a
 * timed sequence: player icons appear at random intervals, then a "match found" label, then a run
 * of map cards that ends on the selected map. Update polls the matchmaking helper every frame.
 * While searching it shows the elapsed time. Once a match is found and the client is in a room, it
 * records the scene, shows any missing icons and runs a start countdown, but only after the map
 * reveal has finished (_hadShowFinish). Errors, disconnects, failed joins, pausing mid-search or
 * passing the kill-switch time show a popup and leave through OnBackButtonCustom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatchMakingController : BaseMenuController
{
    /// <summary>
    /// Holds the animated trailing dots after infoText; ShowInfoTextSupplement cycles it through
    /// zero to three dots.
    /// </summary>
    public Text infoTextSupplement;
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI succeedText;
    public TextMeshProUGUI waitTimeEstimate;
    public TextMeshProUGUI waitTimeSpent;
    public GameObject BackButton;
    public Transform waitWheel;
    public GameObject wheelRoot;
    public GameObject foundRoot;
    /// <summary>
    /// Degrees per second about the Z axis; Update scales it by Time.deltaTime.
    /// </summary>
    public float rotateSpeed;

    /// <summary>
    /// Set on the first frame Update sees both a found match and a room, so the vibration, scene
    /// lookup and icon completion run once per enable; it also makes WaitTimePlayMap skip its
    /// estimated wait.
    /// </summary>
    private bool _foundTrue = false;

    //enemy icon
    public List<GameObject> playersIcon;
    /// <summary>
    /// Three delays in seconds before icons 1 to 3 appear, filled by CalculateTimeEstimation so
    /// they sum to estimatedWaitTime; playersIcon therefore needs at least four entries.
    /// </summary>
    float[] _randomWaitTime;

    //game time
    float GameStartTime = 3.0f;

    //pointer
    public GameObject pointParent;
    public GameObject pointer;
    public int pointerSpeed = 1000;
    public int pointerCountMax = 2;
    public float pointerFadeTime = 0.5f;
    public int pointerRejectScope = 15;

    //map
    public GameObject mapParent;
    public CareerShow careerShow;
    /// <summary>
    /// Map cards spawned for the reveal; a card is reused once its animatioinFinish is set, and
    /// PlayAnimationMap destroys and clears the whole list.
    /// </summary>
    List<CareerShow> _careerShowList = new List<CareerShow>();
    /// <summary>
    /// True once the matched scene config has been fetched; from then on CreateCareerShow shows the
    /// real map and marks the card as selected.
    /// </summary>
    bool _hadReceiveMap;
    /// <summary>
    /// True once the selected map card exists; it ends the AnimationMap loop.
    /// </summary>
    bool _hadCreate;
    /// <summary>
    /// True once the selected card has had time to animate; it gates both the start countdown in
    /// Update and the scene change.
    /// </summary>
    bool _hadShowFinish;
    /// <summary>
    /// Scene config of the matched scene; null until HadReceiveMap runs.
    /// </summary>
    SceneConfig _hadReceiveScene;

    /// <summary>
    /// Set when WaitTimePlayMap passes its wait; after that FoundMatchAndFinishedAnimation returns
    /// early and the map coroutine is not started again.
    /// </summary>
    public bool _hadIconOver;

    /// <summary>
    /// Range in seconds between successive card spawns in AnimationMap.
    /// </summary>
    public float mapRandomTimeMin = 0.33f;
    public float mapRandomTimeMax = 0.73f;

    public float mapNormalMoveUpDistance = 40f;
    public float mapNormalMoveUpTime = 0.2f;
    public Ease mapNormalAppearEase = Ease.OutCirc;
    public float mapNormalAppearTime = 0.4f;
    public float mapNormalShowTime = 0.1f;
    public float mapNormalDisappearTime = 0.3f;
    public Vector3 mapNormalDisappearScale = new Vector3(0.3f, 0.3f, 0.3f);

    public Vector3 mapSelectedScaleStart = new Vector3(0.2f, 0.2f, 0.2f);
    public Vector3 mapSelectedScaleEnd = new Vector3(1.5f, 1.5f, 1.5f);
    public float mapSelectedAnimationTime = 0.2f;
    public float mapSelectedLightTime = 0.2f;

    /// <summary>
    /// Stage marker: 1 while searching (PlayAnimationPoint), 2 during the map reveal
    /// (PlayAnimationMap), 3 once Update sees a found match.
    /// </summary>
    private int _animationStep;
    /// <summary>
    /// Current number of dots, cycling 0 to 3.
    /// </summary>
    private int _pointIndex;
    /// <summary>
    /// These two flags make each step of WaitTimePlayMap run once, even when the coroutine is
    /// started both from PlayAnimationPoint and from FoundMatchAndFinishedAnimationTwo.
    /// </summary>
    private bool _mapStep1;
    private bool _mapStep2;

    /// <summary>
    /// Keeps the kill-switch popup from firing again on later frames.
    /// </summary>
    private bool killSwitchTriggered = false;
    /// <summary>
    /// Estimated search length in seconds, drawn per session; also the delay before the match-found
    /// stage while no match has been seen.
    /// </summary>
    private float estimatedWaitTime = 0;
    /// <summary>
    /// Set by OnJoinRoomFailed so the disconnect that follows does not show a second popup.
    /// </summary>
    private bool roomJoinFailed = false;
    /// <summary>
    /// Set once the scene transition starts; from then on Update only keeps the countdown counter
    /// running.
    /// </summary>
    private bool closing = false;

    /// <summary>
    /// Static event raised from OnDisable whenever the screen closes.
    /// </summary>
    public static event System.Action OnLeftMatchmaking;

    /// <summary>
    /// Seconds for which the start condition in Update has held without a break; any frame where it
    /// fails resets it to 0.
    /// </summary>
    public float AllPlayersConnectedTime { get; private set; }
    /// <summary>
    /// Countdown remaining, clamped at 0; for example 1.2 s counted gives 3.0 − 1.2 = 1.8.
    /// </summary>
    public float TimeLeft { get { return Math.Max(0, GameStartTime - AllPlayersConnectedTime); } }

    public int KillSwitchTime
    {
        get
        {
            // The last league reads a separate cloud key; either key falls back to 60 seconds.
            string killSwitchPref = LeagueManager.Instance.IsLastLeague() ? "matchmakingKillSwitchEndGame" : "matchmakingKillSwitch";
            return CloudPlayerPrefs.SharedInstance.GetInt(killSwitchPref, 60);
        }
    }

    // 20 by default
    public int ForceStartAfterSeconds
    {
        // Once the helper's WaitedForPlayersTime is past this many seconds, Update lets the
        // countdown run even if not every player is connected.
        get
        {
            return CloudPlayerPrefs.SharedInstance.GetInt("forceStartAfterSeconds", 20);
        }
    }

    void OnEnable()
    {
        // Every per-session flag is reset because the screen object is reused; a leftover
        // _hadCreate or _hadIconOver would skip the reveal and stall the countdown.
        _animationStep = 0;
        killSwitchTriggered = false;
        roomJoinFailed = false;
        closing = false;
        _foundTrue = false;
        _pointIndex = 0;
        _hadCreate = false;
        _hadShowFinish = false;
        _hadReceiveMap = false;
        _hadIconOver = false;
        _hadReceiveScene = null;
        _mapStep1 = false;
        _mapStep2 = false;

        MenuStateController.Instance.HideLoading(); //在联赛--》对战界面有错误弹窗时 长时间等待还能播放匹配的bug fix 

        waitTimeEstimate.gameObject.SetActive(false);
        succeedText.gameObject.SetActive(false);

        // Handlers subscribed here are removed in OnDisable, so they fire only while the screen is
        // active.
        MatchmakingHelper.OnMatchmakingUpdateFailed += OnMatchmakingError;
        MultiplayerHelper.OnJoinRoomFailed += OnJoinRoomFailed;
        MultiplayerHelper.OnDisconnected += OnDisconnect;

        wheelRoot.SetActive(true);
        foundRoot.SetActive(false);
        //Start matchmaking
        MatchmakingHelper.Instance.StopMatchmaking();
        // The StopMatchmaking call just before this ends any search left from an earlier session
        // before a new one starts.
        MatchmakingHelper.Instance.StartMatchmaking();
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Connection, 1, 0);
        //初始化动画
        PlayAnimationPoint();
        
        MusicManager.Instance.PlayMusic(MusicName.MATCH_MAKING_MUSIC);
    }

    void OnDisable()
    {
        // Mirrors OnEnable: unsubscribes, stops the search and then notifies listeners that
        // matchmaking was left.
        MatchmakingHelper.OnMatchmakingUpdateFailed -= OnMatchmakingError;
        MultiplayerHelper.OnJoinRoomFailed -= OnJoinRoomFailed;
        MultiplayerHelper.OnDisconnected -= OnDisconnect;

        MatchmakingHelper.Instance.StopMatchmaking();

        if (OnLeftMatchmaking != null)
        {
            OnLeftMatchmaking();
        }

        Singleton<ZalreTra.SocialPlayer>.Instance.ActState = 1001;
    }

    void CalculateTimeEstimation()
    {
        // Timing bounds come from the table entry matching the player's rank.
        var match = LocalDataManager.Instance.matchingTimeDataList.GetDataByCup(PlayerHelper.GetRank);
        // The local shadows the field of the same name; the field is written just below through
        // this.
        var estimatedWaitTime = UnityEngine.Random.Range(match.timeMin, match.timeMax + 1);

        this.estimatedWaitTime = estimatedWaitTime;

        _randomWaitTime = new float[3];
        float sum = 0;
        // The first two delays are each drawn from [est/6, est/2], and the third takes the
        // remainder. With est = 12, draws of 3 and 5 leave 4. Since the sum of the first two lies
        // in [est/3, est], the remainder is never negative.
        for (int i = 0; i < _randomWaitTime.Length - 1; i++)
        {
            var randomTime = UnityEngine.Random.Range(estimatedWaitTime / 6f, estimatedWaitTime / 2f);
            sum += randomTime;
            _randomWaitTime[i] = randomTime;
        }
        _randomWaitTime[2] = estimatedWaitTime - sum;
    }

    public override void Update()
    {
        base.Update();

        // Rotate wait wheel
        waitWheel.Rotate(new Vector3(0, 0, rotateSpeed) * Time.deltaTime);

        // The countdown only advances while players are ready (or the force-start wait has passed)
        // and the selected map has been shown; otherwise it restarts from 0.
        if ((MultiplayerHelper.AllPlayersConnected || MatchmakingHelper.Instance.WaitedForPlayersTime > ForceStartAfterSeconds) && _hadShowFinish)
        {
            AllPlayersConnectedTime += Time.deltaTime;
        }
        else
        {
            AllPlayersConnectedTime = 0f; // reset
        }

        if (closing)
        {
            return;
        }

        // Check for match when no match was made yet
        if (MatchmakingHelper.Instance.MatchFound)
        {
            _animationStep = 3;
            waitTimeSpent.gameObject.SetActive(false);

            if (MultiplayerHelper.IsInRoom)
            {
                // Runs once per session. HadReceiveMap comes first so that _hadReceiveScene is set
                // before any later card creation picks the real map.
                if (!_foundTrue)
                {
                    if (SettingsManager.Instance.GetStringByName("gameReadyVibrate") == "On")
                    {
                        Handheld.Vibrate();
                    }

                    _foundTrue = true;
                    HadReceiveMap();

                    if (!_hadIconOver)
                    {
                        FoundMatchAndFinishedAnimation();
                    }
                }

                wheelRoot.SetActive(false);
                waitTimeEstimate.gameObject.SetActive(true);

                // The label switches to the countdown once more than 0.1 s has been counted; the
                // "0.00" format shows 1.8 as "1.80".
                if (AllPlayersConnectedTime > 0.1f)
                {
                    waitTimeEstimate.text = ScriptLocalization.Get("GAME_STARTS") + " " + TimeLeft.ToString("0.00");
                }
                else
                {
                    waitTimeEstimate.text = ScriptLocalization.Get("WAITING_FOR_PLAYERS");
                }


                // TimeLeft starts at 3.0, so this is reached only after about 2.7 s of unbroken
                // countdown.
                if (TimeLeft <= 0.3f)
                {
                    // Check for errors
                    if (GameRoom.CurrentRoom == null || (!GameRoom.CurrentRoom.IsInited()))
                    {
                        Debug.Log("room not inited!");
                        PopupController.Instance.ShowPlainText(ScriptLocalization.Get("MATCHMAKING_ERROR"),
                            ScriptLocalization.Get("DISCONNECTED_FROM_SERVER"),
                            null, true, true);

                        OnBackButtonCustom();
                    }
                    else
                    {
                        MusicManager.Instance.PlayMusic(MusicName.MENU_MUSIC);

                        //比赛加载到一场开始的时候
                        if (_hadCreate && _hadShowFinish)
                        {
                            Debug.Log("[MatchMakingController] update() go match scene");

                            // Close matchmaking
                            VallaNex.SceneTransitionController.Instance.SceneTransitionIn(() =>
                            {
                                GameManager.Multiplayer(GameManager.RaceType.RACINGLEAGUE, MatchmakingHelper.Instance.Scene);
                                Debug.Log("dev : 记录匹配赛时间");
                                long timeStamp = U2.TimeUtils.GetTimeStamp();
                                SystemSafety.SetValue<long>("match_time", timeStamp);
                                Debug.Log("[MatchMakingController] update() go match scene succeed");
                            });

                            AnimateOut(null);
                            // Setting closing right after starting the transition makes the frames
                            // that follow return early, so the transition is requested once.
                            closing = true;
                        }
                    }
                }
            }
        }
        else
        {
            // Shows whole elapsed seconds while searching; for example 12.8 s of search shows
            // "12s".
            waitTimeSpent.gameObject.SetActive(true);
            waitTimeSpent.text = ScriptLocalization.Get("TIME_ELAPSED") + " " + (int)MatchmakingHelper.Instance.SearchTime + "s";
        }

        // Check if taking too long
        if (!killSwitchTriggered && (int)Backend.Instance.deviceType == 0 && MatchmakingHelper.Instance.SearchTime >= KillSwitchTime &&
            !MatchmakingHelper.Instance.MatchFound)
        {
            // Applies only when deviceType is 0 and no match has been found. With the default of
            // 60, a search reaching 60 s shows a server error and leaves; the flag below stops a
            // repeat.
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("MATCHMAKING_ERROR"),
                ScriptLocalization.Get("SERVER_ERROR"),
                null, true, true);
            Debug.Log("matchmaking kill switch");
            OnBackButtonCustom();
            killSwitchTriggered = true;
        }
    }

    IEnumerator ShowInfoTextSupplement()
    {
        // Every 0.35 s the dot count goes 1, 2, 3, 0, and so on. The coroutine restarts itself
        // while the object is active in the hierarchy, so the chain ends once it is not.
        yield return new WaitForSeconds(0.35f);

        _pointIndex += 1;
        if (_pointIndex > 3)
        {
            _pointIndex = 0;
        }

        var pointStr = string.Empty;
        for (int i = 0; i < _pointIndex; i++)
        {
            pointStr += ".";
        }

        infoTextSupplement.text = pointStr;

        StopCoroutine(ShowInfoTextSupplement());
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowInfoTextSupplement());
        }
    }

    private void PlayAnimationPoint()
    {
        Debug.Log("[MatchMakingController] PlayAnimationPoint() _animationStep=1");
        // Enters the searching stage: label, dots, pointer fade-in, new timings, icon reveal and
        // map staging.
        _animationStep = 1;

        infoText.gameObject.SetActive(true);
        infoText.text = ScriptLocalization.Get("SEARCHING_FOR_PLAYERS");

        // Places the dots at half the label's preferred width, offset by the negative of the
        // label's own x position.
        float totalWdith = infoText.preferredWidth/2;
        infoTextSupplement.transform.localPosition = new Vector3(-infoText.transform.localPosition.x + totalWdith,
            infoTextSupplement.transform.localPosition.y, 0);
        infoTextSupplement.text = string.Empty;

        StopCoroutine(ShowInfoTextSupplement());
        StartCoroutine(ShowInfoTextSupplement());

        pointParent.SetActive(true);
        mapParent.SetActive(false);
        PointerPlayFade(true);

        CalculateTimeEstimation();

        for (int i = 1; i < playersIcon.Count; i++)
        {
            playersIcon[i].gameObject.SetActive(false);
        }
        // Icon 0 shows at once; icons 1 to 3 are revealed later by WaitTimePlayerIcon.
        playersIcon[0].gameObject.SetActive(true);
        StopCoroutine(WaitTimePlayerIcon());
        StartCoroutine(WaitTimePlayerIcon());

        StopCoroutine(WaitTimePlayMap());

        //为了防止对面已经可以配对了 , 有人提前切换了当前的界面以至于  不会生成比赛的地图  然后打开了界面之后又不能进行下一步  做了这个填补问题
        if (!_hadIconOver)
        {
            // Map staging is started only while _hadIconOver is still false.
            StartCoroutine(WaitTimePlayMap());
        }
    }

    void PointerPlayFade(bool show)
    {
        // The fade starts from the opposite end so the 0.3 s tween always covers the full range.
        pointer.GetComponent<CanvasGroup>().alpha = show ? 0 : 1;
        pointer.GetComponent<CanvasGroup>().DOFade(show ? 1 : 0, 0.3f);
    }

    /// <summary>
    /// Found Match 后面逻辑
    /// </summary>
    private void FoundMatchAndFinishedAnimation()
    {
        // Returns early once WaitTimePlayMap has passed its wait. Otherwise it shows at once each
        // of icons 1 to 3 still hidden, with its sound, and then restarts map staging on the next
        // frame.
        if (_hadIconOver)
        {
            return;
        }

        Debug.Log("[MatchMakingController] FoundMatchAndFinishedAnimation()  ");

        StopCoroutine(WaitTimePlayerIcon());
        StopCoroutine(WaitTimePlayMap());

        // _randomWaitTime.Length is 3, so i + 1 addresses icons 1 to 3.
        for (int i = 0; i < _randomWaitTime.Length; i++)
        {
            //没有出现就全部出现
            if (!playersIcon[i + 1].gameObject.activeInHierarchy)
            {
                playersIcon[i + 1].gameObject.SetActive(true);
                SoundManager.Instance.PlaySound("MATCH_MAKING_PLAYER");
            }
        }

        StartCoroutine(FoundMatchAndFinishedAnimationTwo());
    }

    IEnumerator FoundMatchAndFinishedAnimationTwo()
    {
        yield return 0; // wait for next frame so all other code will process first

        // _foundTrue is already set here, so the new WaitTimePlayMap skips the estimated wait and
        // reaches the map after 1 s.
        if (!_hadIconOver)
        {
            // player enter the map immediately before player icon is coming up
            StartCoroutine(WaitTimePlayMap());
        }
    }

    IEnumerator WaitTimePlayerIcon()
    {
        // The delays add up, so with 3, 5 and 4 the icons appear at 3 s, 8 s and 12 s, finishing
        // at estimatedWaitTime.
        for (int i = 0; i < _randomWaitTime.Length; i++)
        {
            yield return new WaitForSeconds(_randomWaitTime[i]);
            playersIcon[i + 1].gameObject.SetActive(true);
            SoundManager.Instance.PlaySound("MATCH_MAKING_PLAYER");
        }
    }

    IEnumerator WaitTimePlayMap()
    {
        Debug.Log("[MatchMakingController] WaitTimePlayMap() ");

        // Without a found match this waits the full estimate; the label and map steps then still
        // run, and the map loop shows random scenes until the real one is known.
        if (!_foundTrue)
        {
            // wait for estimated wait time
            yield return new WaitForSeconds(estimatedWaitTime);
        }

        _hadIconOver = true;

        // Half a second later, "match found" scales from 2 to 1 over 0.5 s; half a second after
        // that, the map reveal starts.
        yield return new WaitForSeconds(0.5f);
        if (!_mapStep1)
        {
            _mapStep1 = true;

            SoundManager.Instance.PlaySound("MATCH_MAKING_FINISH");
            infoText.gameObject.SetActive(false);
            succeedText.gameObject.SetActive(true);
            succeedText.text = ScriptLocalization.Get("MATCH_FOUND");
            succeedText.transform.localScale = new Vector3(2, 2, 2);
            succeedText.transform.DOScale(
                new Vector3(1, 1, 1), 0.5f);
        }

        yield return new WaitForSeconds(0.5f);
        if (!_mapStep2)
        {
            _mapStep2 = true;

            PlayAnimationMap();
        }
    }

    /// <summary>
    /// 播放地图生成动画
    /// </summary>
    void PlayAnimationMap()
    {
        // Swaps the pointer panel for the map panel, destroys cards left from an earlier run and
        // starts the card loop.
        Debug.Log("[MatchMakingController] PlayAnimationMap() _animationStep=2");
        _animationStep = 2;

        pointParent.SetActive(false);
        mapParent.SetActive(true);
        PointerPlayFade(false);

        for (int i = 0; i < _careerShowList.Count; i++)
        {
            Destroy(_careerShowList[i].gameObject);
        }
        _careerShowList.Clear();

        StopCoroutine(AnimationMap());
        StartCoroutine(AnimationMap());
    }

    void HadReceiveMap()
    {
        // Fetches the scene config once per session and caches it for CreateCareerShow.
        if (_hadReceiveMap)
        {
            return;
        }
        _hadReceiveMap = true;

        _hadReceiveScene = LevelManager.Instance.GetSceneConfig(MatchmakingHelper.Instance.Scene);
    }

    IEnumerator AnimationMap()
    {
        // Each pass spawns one card, then waits 0.33 to 0.73 s and repeats until the selected card
        // exists. Passing _hadReceiveMap as the selected flag makes the first card created after
        // the scene is known the final one.
        if (!_hadCreate)
        {
            CreateCareerShow(_hadReceiveMap);
        }

        float random = UnityEngine.Random.Range(mapRandomTimeMin, mapRandomTimeMax);
        yield return new WaitForSeconds(random);

        if (!_hadCreate)
        {
            StartCoroutine(AnimationMap());
        }
    }

    void CreateCareerShow(bool selected)
    {
        CareerShow mapItem = null;
        bool isNew = false;
        // Reuses the first card whose animatioinFinish is set; only when none is found is a new
        // one cloned from the careerShow template under mapParent.
        for (int i = 0; i < _careerShowList.Count; i++)
        {
            if (_careerShowList[i].animatioinFinish)
            {
                isNew = true;
                mapItem = _careerShowList[i];

                break;
            }
        }

        if (!isNew)
        {
            var go = Instantiate(careerShow.gameObject, mapParent.transform);
            go.SetActive(true);
            mapItem = go.GetComponent<CareerShow>();
            _careerShowList.Add(mapItem);
        }

        // Shows the matched scene once it is known, otherwise a random scene from LevelManager.
        if (_hadReceiveMap)
        {
            mapItem.SetInfo(_hadReceiveScene, _hadReceiveMap);
        }
        else
        {
            mapItem.SetInfo(LevelManager.Instance.GetSceneConfigByRandom(), _hadReceiveMap);
        }

        // The selected card ends the spawn loop and starts the timer that sets _hadShowFinish.
        if (selected)
        {
            _hadCreate = true;
            StartCoroutine(WaitTimeMatchingSucceed());
        }
    }

    IEnumerator WaitTimeMatchingSucceed()
    {
        // With the default 0.2 s this waits 0.4 s before the countdown in Update is allowed to
        // run.
        yield return new WaitForSeconds(mapSelectedAnimationTime * 2f);

        _hadShowFinish = true;

        Debug.Log("[MatchMakingController] WaitTimeMatchingSucceed() set _hadShowFinish = true");

        yield return new WaitForSeconds(2f); // and then wait for game start after estimated time

        SoundManager.Instance.PlaySound("MATCH_MAKING_ENTER_MAP");
    }

    public override void OnBackButton()
    {

    }

    /// <summary>
    /// Back to menu after left matchmaking
    /// </summary>
    void OnBackButtonCustom()
    {
        // Runs the base back navigation, then disconnects from multiplayer and restores menu
        // music; every error path ends here.
        base.OnBackButton();
        MultiplayerHelper.Disconnect();

        MusicManager.Instance.PlayMusic(MusicName.MENU_MUSIC);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("Application paused: " + pauseStatus);
        // Leaves only if the app pauses while still searching with no match; resume calls (false)
        // are ignored.
        if (MatchmakingHelper.Instance.IsMatchmaking && !MatchmakingHelper.Instance.MatchFound
            && pauseStatus)
        {
            OnBackButtonCustom();
        }
    }

    void OnJoinRoomFailed()
    {
        Debug.Log("MatchmakingController: Join room failed");
        // Set before leaving so that OnDisconnect, if it follows, returns without its own popup.
        roomJoinFailed = true;
        PopupController.Instance.ShowPlainText(ScriptLocalization.Get("CANNOT_JOIN_ROOM_TITLE"), ScriptLocalization.Get("CANNOT_JOIN_ROOM_REASON9"),
        null, true, true);
        MatchmakingHelper.Instance.StopMatchmaking();

        OnBackButtonCustom();
    }

    void OnMatchmakingError()
    {
        // Reports a matchmaking update failure as a server disconnect and leaves.
        PopupController.Instance.ShowPlainText(ScriptLocalization.Get("MATCHMAKING_ERROR"),
            ScriptLocalization.Get("DISCONNECTED_FROM_SERVER"),
            null, true, true);
        OnBackButtonCustom();
    }

    void OnDisconnect()
    {
        Debug.Log("matchmaking disconnect");

        // A join failure has already shown its popup, so this disconnect is ignored.
        if (roomJoinFailed)
        {
            return; // notification is shown in OnJoinRoomFailed()
        }

        Debug.Log("MatchMakingController: OnDisconnect");
        PopupController.Instance.ShowPlainText(ScriptLocalization.Get("CONNECTION_LOST"),
            ScriptLocalization.Get("DISCONNECTED_FROM_SERVER"),
            null, true, true);
        OnBackButtonCustom();
    }
}
