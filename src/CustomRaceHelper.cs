// Custom rooms: writes the master's room settings into the room and, once every player is ready, counts down and starts the custom race.
using UnityEngine;

public class CustomRaceHelper : SingletonMono<CustomRaceHelper>
{
    const float StartDelay = 3f;

    /// <summary>
    /// Seconds during which every player has been ready; reset to zero whenever the room stops
    /// qualifying.
    /// </summary>
    public float StartGameTimer;
    /// <summary>
    /// StartDelay minus the timer; it keeps falling below zero after the race has started.
    /// </summary>
    public float StartGameTimeLeft;
    /// <summary>
    /// Keeps the race from starting again on later frames while the room still qualifies after the
    /// countdown has ended.
    /// </summary>
    bool _started;

    // In a room the player picked (not a matchmaking one), or racing in it.
    public bool IsCustomRace
    {
        get
        {
            if (GameManager.GlobalSettings.IsMultiplayer && GameManager.GlobalSettings.raceType == GameManager.RaceType.CUSTOMRACE)
            {
                return true;
            }
            return GameRoom.CurrentRoom != null && MultiplayerHelper.IsJoinedRoom && MultiplayerHelper.JoinRoomType == MultiplayerHelper.MultiplayerMenuType.USER_SELECT;
        }
    }

    // The master's choices from the create-room menu: track (or random), laps and player limit.
    public void SetRoomSettings()
    {
        GameRoom room = GameRoom.CurrentRoom;
        // Only the master writes room metadata, so other players change nothing here.
        if (room == null || !MyPlayer.Me.IsMaster)
        {
            return;
        }
        bool random = LevelManager.Instance.IsSelectedLevelRandom;
        room.SetMetadataItem("isRandom", random);
        room.SetMetadataItem("map", random ? LevelManager.Instance.GetSceneConfigByRandom().sceneName : LevelManager.Instance.GetSelectSceneConfig().sceneName);
        room.SetMetadataItem("turns", SettingsManager.Instance.GetIntByName("customRaceLapCount"));
        room.MaxPlayers = SettingsManager.Instance.GetIntByName("customRaceMaxPlayers");
        MultiplayerHelper.UpdateRoomMetadata();
    }

    void Update()
    {
        GameRoom room = GameRoom.CurrentRoom;
        bool inLobby = room != null && MultiplayerHelper.IsJoinedRoom && MultiplayerHelper.JoinRoomType == MultiplayerHelper.MultiplayerMenuType.USER_SELECT
            && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Singleton.mainmenuScene;
        // Any break restarts the full three-second countdown: leaving the room or the main menu, a
        // player who is not ready, or fewer than two players.
        if (!inLobby || !room.IsAllReadyForCustomRace || room.Players.Count < 2)
        {
            StartGameTimer = 0f;
            StartGameTimeLeft = StartDelay;
            _started = false;
            return;
        }
        StartGameTimer += Time.deltaTime;
        StartGameTimeLeft = StartDelay - StartGameTimer;
        if (StartGameTimeLeft <= 0f && !_started)
        {
            _started = true;
            // The master closes the room so nobody joins a race that is starting; every client
            // then starts the race itself from the same room metadata.
            if (MyPlayer.Me.IsMaster)
            {
                room.IsOpen = false;
                MultiplayerHelper.UpdateRoomMetadata();
            }
            // A missing "turns" value gives 3 laps, and zero or a negative value becomes 1.
            GameManager.GlobalSettings.LapCount = Mathf.Max(1, room.Metadata.GetInt("turns", 3));
            GameManager.Multiplayer(GameManager.RaceType.CUSTOMRACE, room.Metadata.GetString("map", LevelManager.Instance.GetSceneConfigByRandom().sceneName));
        }
    }
}
