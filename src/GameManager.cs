// Starts races (single, time trial, career, multiplayer, tutorial) by loading the track scene, then spawns and tracks the cars there, replays ghosts and records the player's run.
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Stored in GlobalSettings.raceType; offline rooms get bots only for SINGLERACE, unless a cup
    /// track supplies them.
    /// </summary>
    public enum RaceType
    {
        SINGLERACE,
        TIMETRIAL,
        CUP_TRACK,
        DAILYCHALLENGE,
        RACINGLEAGUE,
        CUSTOMRACE
    }

    public static GameManager Instance;
    /// <summary>
    /// Set by GrandPrix and cleared by every other start; CreateOfflineRoom takes its opponents
    /// from it.
    /// </summary>
    public static TrackDef currentCupTrack;
    public static bool isCloseBySelf;

    /// <summary>
    /// Static, so the settings written by StartRace survive the scene load into the track scene,
    /// where Start reads them.
    /// </summary>
    static GameManagerSettings _globalSettings = new GameManagerSettings();
    public static GameManagerSettings GlobalSettings { get { return _globalSettings; } set { _globalSettings = value; } }
    /// <summary>
    /// Instance access to the same static settings.
    /// </summary>
    public GameManagerSettings Settings { get { return GlobalSettings; } set { GlobalSettings = value; } }

    public bool _bIsFirstPassCareer;
    public int _nPassCareerStar;
    public List<ArcadeCarController> Cars = new List<ArcadeCarController>();
    public List<ArcadeCarController> ghostCars = new List<ArcadeCarController>();
    public ArcadeCarController PlayerCar;

    /// <summary>
    /// Bots in an offline single race without a cup track.
    /// </summary>
    const int OfflineBots = 3;
    // A recorded run keeps the car's state ten times a second.
    const float GhostFrameTime = 0.1f;

    readonly List<float> _ghostFrameTimes = new List<float>();
    /// <summary>
    /// The player's recorded car state, appended in FixedUpdate and encoded by RecordedRun.
    /// </summary>
    readonly List<byte> _run = new List<byte>();
    /// <summary>
    /// Time of the fixed steps since the race started; both the ghosts and the recording run on it.
    /// </summary>
    float _raceClock;

    public static void SingleRace()
    {
        currentCupTrack = null;
        SceneConfig sc = LevelManager.Instance.GetSelectSceneConfig();
        // A single race always has 3 laps and no ghost.
        StartRace(RaceType.SINGLERACE, sc.sceneName, false, 3, null);
    }

    // Against the clock on the selected track (its career laps), with the track's best time as a ghost when the server has its run.
    public static void TimeTrial()
    {
        currentCupTrack = null;
        string scene = LevelManager.Instance.GetSelectSceneConfig().sceneName;
        TrackDef track = LevelManager.Instance.tracks.Find(t => t.trackName == scene);
        // A track that is not in the list gets 3 laps.
        int laps = track != null ? track.lapCount : 3;
        HighscoreHelper.FetchHighscores(scene, "ALL", 1, 1, "0", best =>
        {
            // No entry, or an id of 0 or below, means no recorded best run and no ghost; otherwise
            // the ghost is used only if its metadata comes back.
            if (best.Count == 0 || best[0].highscoreID <= 0)
                StartRace(RaceType.TIMETRIAL, scene, false, laps, null);
            else
                best[0].FetchMetadata(run => StartRace(RaceType.TIMETRIAL, scene, false, laps, run != null ? new[] { best[0] } : null));
        });
    }

    public static void GrandPrix(TrackDef track)
    {
        currentCupTrack = track;
        var ghosts = new List<Highscore>();
        // The crown ghosts come as text assets in the track definition.
        foreach (TextAsset t in track.crownGhosts) ghosts.Add(GhostViewer.GetGhostFromText(t));
        StartRace(RaceType.CUP_TRACK, track.trackName, false, track.lapCount, ghosts.ToArray());
    }

    public static void Multiplayer(RaceType type, string scene)
    {
        currentCupTrack = null;
        // Reuses the lap count the last race left in the settings, or 3 when it is not positive.
        StartRace(type, scene, true, GlobalSettings.LapCount > 0 ? GlobalSettings.LapCount : 3, null);
    }

    public static void Tutorial(string scene)
    {
        currentCupTrack = null;
        // Tutorials are single races of one lap.
        StartRace(RaceType.SINGLERACE, scene, false, 1, null);
    }

    static void StartRace(RaceType type, string scene, bool multi, int laps, Highscore[] ghosts)
    {
        // Every start overwrites all these fields, so only what Multiplayer reads back before this
        // point carries over from the last race.
        GlobalSettings.raceType = type;
        GlobalSettings.SceneName = scene;
        GlobalSettings.IsMultiplayer = multi;
        GlobalSettings.LapCount = laps;
        GlobalSettings.Ghosts = ghosts;
        GlobalSettings.GhostViewMode = false;
        // The player's car is whatever is selected when the race starts.
        GlobalSettings.CarName = CarManager.Instance.GetSelectedCar().prefabName;
        LevelManager.Instance.LastPlayedSceneConfig = scene;
        Debug.Log("GameManager: " + type + " on " + scene + " with " + GlobalSettings.CarName);
        // From here the track scene's GameManager takes over in its Awake and Start.
        BundleLoadManager.Instance.LoadScene(scene);
    }

    void Awake()
    {
        // The static Instance points at the newest manager; the events are unsubscribed in
        // OnDestroy, so a destroyed manager gets no callbacks.
        Instance = this;
        Race.OnPlayerFinished += OnPlayerFinished;
        Race.OnResetGame += OnResetGame;
    }

    void OnDestroy()
    {
        Race.OnPlayerFinished -= OnPlayerFinished;
        Race.OnResetGame -= OnResetGame;
    }

    void OnResetGame()
    {
        // A reset restarts the clock and drops the recording, so the ghosts replay again from
        // frame 0.
        _raceClock = 0f;
        _run.Clear();
    }

    // A racer who completes the last lap is finished with that time; the player's car drives on by itself.
    void OnPlayerFinished(ArcadeCarController car, float time)
    {
        // Cars without a player, and repeat calls for a racer already finished, are ignored.
        if (car.player == null || car.player.IsFinished) return;
        car.player.TotalTime = time;
        // Only the player's car is handed to the AI.
        if (car == PlayerCar) car.SwitchToAI();
        // Online, the room hands the player's time on to the others.
        if (car == PlayerCar && Settings.IsMultiplayer && CheetahImplementation.Instance != null) CheetahImplementation.Instance.handlePlayerFinish(false, time);
    }

    void Start()
    {
        // Offline races, and online ones without a room, get a local room built here.
        if (!Settings.IsMultiplayer || GameRoom.CurrentRoom == null)
            CreateOfflineRoom();
        List<MyPlayer> players = new List<MyPlayer>(GameRoom.CurrentRoom.Players);
        // Online every client takes the room's players in the same order, by id, for the room's spawn order.
        if (Settings.IsMultiplayer) players.Sort((a, b) => a.ID.CompareTo(b.ID));
        int[] order = GameRoom.CurrentRoom.SpawnOrder;
        int spawns = SceneReferences.Instance.GetSpawnCount();
        for (int i = 0; i < players.Count; i++)
        {
            // The room's spawn order picks the slot, or else the list position, wrapped to the
            // spawn count: with 4 spawns the sixth player, i = 5, takes slot 1; Max(1, …) keeps a
            // scene without spawns from dividing by zero.
            int slot = (order != null && i < order.Length ? order[i] : i) % Mathf.Max(1, spawns);
            SpawnPlayer(players[i], slot);
        }
        // Ghosts are spawned after the racers.
        if (Settings.Ghosts != null)
            foreach (Highscore ghost in Settings.Ghosts) SpawnGhost(ghost);
    }

    // A recorded run on the first grid slot: a ghost car that neither races nor places.
    void SpawnGhost(Highscore ghost)
    {
        Highscore.Metadata run = ghost.metadata;
        // Runs without frames or without a positive frame time are skipped, which also keeps
        // FixedUpdate from dividing by zero.
        if (run == null || run.ghost == null || run.fixedFrameTime <= 0f) return;
        // An unknown recorded car falls back to the selected one.
        CarInfo info = CarManager.Instance.GetCarByName(run.car) ?? CarManager.Instance.GetSelectedCar();
        ArcadeCarController car = CarManager.Instance.SpawnCar(info.prefabName, run.skin, SceneReferences.Instance.GetSpawnPosition(0),
            SceneReferences.Instance.GetSpawnOrientation(0), ArcadeCarController.CarType.GHOST);
        car.name = "Ghost " + ghost.player;
        car.aiController.LoadData(run.ghost, run.fixedFrameTime);
        ghostCars.Add(car);
        // Frame times are kept in step with ghostCars, index for index.
        _ghostFrameTimes.Add(run.fixedFrameTime);
    }

    // On the race clock the ghosts follow their recorded frames and the player's car is recorded.
    void FixedUpdate()
    {
        // Nothing moves and nothing is recorded unless the race state is STARTED.
        if (Race.Instance == null || Race.Instance.RaceState != Race.State.STARTED) return;
        for (int i = 0; i < ghostCars.Count; i++)
        {
            CarAIController replay = ghostCars[i].aiController;
            // The frame is the clock divided by the ghost's frame time, and the remainder goes to
            // UpdateGhost: at 1.25 s with 0.1 s frames, that is frame 12 with 0.5.
            int frame = (int)(_raceClock / _ghostFrameTimes[i]);
            // A ghost past its last frame stops where it is.
            if (frame < replay.positionData.Count) replay.UpdateGhost(frame, _raceClock / _ghostFrameTimes[i] - frame);
            else ghostCars[i].carRigidBody.velocity = Vector3.zero;
        }
        // A new state is added once the recording falls behind the clock: with 34 bytes, 34 / 17 ×
        // 0.1 = 0.2, so the next write waits for the clock to reach 0.2; recording stops when the
        // player finishes.
        if (PlayerCar != null && !PlayerCar.player.IsFinished && _run.Count / 17 * GhostFrameTime <= _raceClock)
            _run.AddRange(PlayerCar.multiplayerCar.GetWriteData());
        // The clock advances after the step, so the first step runs at 0.
        _raceClock += Time.fixedDeltaTime;
    }

    // The player's run so far, as a highscore's ghost.
    public JsonObject RecordedRun()
    {
        // The recording becomes Base64 text, paired with its frame time.
        return new JsonObject { { "ghost", System.Convert.ToBase64String(_run.ToArray()) }, { "fixedFrameTime", GhostFrameTime } };
    }

    // A local room with the player and the track's bots (or a few random ones for a single race).
    void CreateOfflineRoom()
    {
        GameRoom room = new GameRoom("offlineRoom");
        GameRoom.CurrentRoom = room;
        // The local player is reset and given the selected car and its upgrades before joining the
        // room.
        MyPlayer.Me.IsFinished = false;
        MyPlayer.Me.CarName = Settings.CarName;
        MyPlayer.Me.Upgrades = CarManager.Instance.GetUpgrades(Settings.CarName);
        room.Players.Add(MyPlayer.Me);
        room.MasterClient = MyPlayer.Me;
        List<AIDef> opponents = currentCupTrack != null ? currentCupTrack.opponents : null;
        // Time trials and daily challenges race the clock alone.
        int count = opponents != null ? opponents.Count : (SceneManagerName().StartsWith("training") || Settings.raceType != RaceType.SINGLERACE ? 0 : OfflineBots);
        for (int i = 0; i < count; i++)
        {
            MyPlayer bot = new MyPlayer(MyPlayer.Type.BOT);
            // Bots get the ids -1, -2 and so on, so each has its own id.
            bot.ID = -(i + 1);
            bot.Username = "Bot " + (i + 1);
            CarInfo car = CarManager.Instance.GetRandomCar();
            bot.CarName = car.prefabName;
            if (opponents != null) bot.botDef = opponents[i];
            // A cup bot takes its definition and upgrade level from the matching opponent; other
            // bots get a random level from 0.3 to 0.7.
            bot.Upgrades = CarManager.Instance.GetUpgrades(car, opponents != null ? opponents[i].upgrades : Random.Range(0.3f, 0.7f));
            room.Players.Add(bot);
        }
    }

    static string SceneManagerName()
    {
        // Training scenes are recognized by the "training" prefix of this name.
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name ?? string.Empty;
    }

    void SpawnPlayer(MyPlayer player, int slot)
    {
        Vector3 pos = SceneReferences.Instance.GetSpawnPosition(slot);
        Quaternion rot = SceneReferences.Instance.GetSpawnOrientation(slot);
        // Only the local player drives a PLAYER car; bots and online bots become AI, and anyone
        // else becomes ONLINE.
        bool local = player.PlayerType == MyPlayer.Type.PLAYER;
        ArcadeCarController.CarType type = local ? ArcadeCarController.CarType.PLAYER
            : (player.PlayerType == MyPlayer.Type.BOT || player.PlayerType == MyPlayer.Type.ONLINE_BOT ? ArcadeCarController.CarType.AI : ArcadeCarController.CarType.ONLINE);
        CarInfo info = CarManager.Instance.GetCarByName(player.CarName) ?? CarManager.Instance.GetSelectedCar();
        // An unknown skin id gives index -1, which falls back to skin 0.
        int skin = Mathf.Max(0, info.Skins.FindIndex(s => s.uniqueID == player.CarSkin));
        ArcadeCarController car = CarManager.Instance.SpawnCar(info.prefabName, skin, pos, rot, type, player.CarTailSpray, player.CarDriftMark);
        car.player = player;
        player.Car = car;
        car.name = player.Username;
        CarInputController input = car.GetComponent<CarInputController>();
        // Remote AI cars switch their input to AI; other non-local cars keep theirs.
        if (input != null && !local) input.controlType = type == ArcadeCarController.CarType.AI ? ControlType.AI : input.controlType;
        if (type == ArcadeCarController.CarType.AI && car.aiController != null)
        {
            // Difficulty comes from the cup definition, or else is random between 0.3 and 0.7.
            if (player.botDef != null) car.aiController.SetBotDifficulty(player.botDef);
            else car.aiController.SetBotDifficulty(Random.Range(0.3f, 0.7f));
        }
        if (local) PlayerCar = car;
        Cars.Add(car);
        // In a racing league only the local player and online bots are marked ready here; other
        // online players are not.
        if (Settings.raceType != RaceType.RACINGLEAGUE || local || player.PlayerType == MyPlayer.Type.ONLINE_BOT)
            player.IsReadyToRace = true;
    }

    // Single player: bots still on track finish behind the player in their current race order.
    public void FinishBots()
    {
        var bots = Cars.FindAll(c => c != null && !c.IsPlayer() && c.player != null && !c.player.IsFinished);
        // The furthest along comes first, so the places follow the current race order.
        bots.Sort((a, b) => b.GetRaceProgress().CompareTo(a.GetRaceProgress()));
        float t = MyPlayer.Me.TotalTime;
        foreach (ArcadeCarController bot in bots)
        {
            // Each bot finishes 1 to 4 seconds after the one before: with the player at 90 s, the
            // first bot gets between 91 and 94 s.
            t += Random.Range(1f, 4f);
            bot.player.TotalTime = t;
            bot.player.IsFinished = true;
        }
    }

    public ArcadeCarController GetGhost()
    {
        // The first ghost, or null when there is none.
        return ghostCars.Count > 0 ? ghostCars[0] : null;
    }
}
