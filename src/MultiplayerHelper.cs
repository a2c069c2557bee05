// Front of the online layer: the room the player is in with its players and bots, the server clock, matchmade and custom rooms, and the events menus and race listen to; CheetahImplementation serves the connection through the *Func delegates and reports back through the _On* methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJson;
using UnityEngine;
using I2.Loc;

public static class MultiplayerHelper
{
    /// <summary>
    /// Values for JoinRoomType: MATCH_MAKE for rooms the matchmaker hands out, USER_SELECT for
    /// custom rooms the player creates or picks.
    /// </summary>
    public static class MultiplayerMenuType
    {
        public const int MATCH_MAKE = 0;
        public const int USER_SELECT = 1;
    }

    // The match the matchmaking server handed out: which room to join and who is expected in it.
    public class MatchInfo
    {
        public string Server;
        public string Room;
        public string Key;
        public List<int> PlayerIds = new List<int>();

        /// <summary>
        /// Stores the match, fills PlayerIds, enters the room and asks the connection to join it.
        /// Entries may be objects, whose id defaults to 0 when absent, or plain numbers or numeric
        /// strings; anything else is skipped.
        /// </summary>
        public void InitMarchInfo(string server, string room, string key, JsonArray players, int[] spawnOrder)
        {
            Server = server;
            Room = room;
            Key = key;
            PlayerIds.Clear();
            if (players != null)
            {
                foreach (object p in players)
                {
                    JsonObject o = p as JsonObject;
                    int id;
                    if (o != null) PlayerIds.Add(o.GetInt("id", 0));
                    else if (int.TryParse(Convert.ToString(p, CultureInfo.InvariantCulture), out id)) PlayerIds.Add(id);
                }
            }
            // Set before EnterRoom, which checks JoinRoomType and sets a UDP server only for
            // custom rooms.
            JoinRoomType = MultiplayerMenuType.MATCH_MAKE;
            isConnectFight = false;
            GameRoom gameRoom = EnterRoom(room, 8);
            // The spawn order goes into room metadata only when one was given.
            if (spawnOrder != null && spawnOrder.Length > 0) gameRoom.SetMetadataItem("spawnOrder", spawnOrder);
            int keyType;
            // A non-numeric key falls back to 6, the key type CreateRoom uses for a room with a
            // password.
            if (!int.TryParse(key, out keyType)) keyType = 6;
            // With no handler subscribed, the room is entered locally but nothing is asked of the
            // connection.
            if (JoinRoomFunc != null) JoinRoomFunc(room, keyType);
        }
    }

    /// <summary>
    /// The single match record; AllPlayersConnected reads its PlayerIds.
    /// </summary>
    public static MatchInfo Instance = new MatchInfo();
    /// <summary>
    /// The listed rooms that JoinRoom1 and quickEnterRoom choose from.
    /// </summary>
    public static List<GameRoom> Rooms { get; set; } = new List<GameRoom>();
    // The region rooms and matchmaking use: the one RegionSelector keeps, unless a room list picked another.
    static string _currentRegion;
    public static string CurrentRegion
    {
        get { return _currentRegion ?? RegionSelector.ClosestRegion; }
        set { _currentRegion = value; }
    }
    public static int JoinRoomType;
    /// <summary>
    /// IsJoiningRoom is set by EnterRoom and cleared on join, failure or disconnect. IsInRoom
    /// becomes true only in _OnJoinedRoom, while _OnJoinCustomLobby sets IsJoinedRoom alone.
    /// </summary>
    public static bool IsInRoom;
    public static bool IsJoinedRoom;
    public static bool IsJoiningRoom;
    /// <summary>
    /// Set in ClearMetadata when a custom race ends, and cleared by InitMarchInfo, OnResetState and
    /// JoinRoomFromFightEnd.
    /// </summary>
    public static bool isConnectFight;
    public static int PingNew;
    public static int PingShow;

    /// <summary>
    /// Requests to the connection, which subscribes to carry them out; each call is skipped when
    /// nothing is subscribed.
    /// </summary>
    public static event Action DisconnectFunc;
    public static event Action<string, int> JoinRoomFunc;
    public static event Action GetRoomListFunc;
    public static event Action UpdatePlayerMetadataFunc;
    public static event Action UpdateRoomMetadataFunc;

    /// <summary>
    /// Raised by the _On* callbacks for menus and race code to listen to.
    /// </summary>
    public static event Action OnJoinedRoom;
    public static event Action OnJoinRoomFailed;
    public static event Action OnDisconnected;
    public static event Action OnConnectionDropped;
    public static event Action<string> OnRoomsUpdated;
    public static event Action OnRefreshCustomRaceController;

    // The server clock in seconds: the last synced value runs on with real time between syncs.
    static decimal _serverTime;
    static float _serverTimeAt;
    public static decimal ServerTime
    {
        // _serverTimeAt holds realtimeSinceStartup at the last set, so setting 1000 at 50 s and
        // reading at 52.5 s gives 1002.5.
        get { return _serverTime + (decimal)(Time.realtimeSinceStartup - _serverTimeAt); }
        set { _serverTime = value; _serverTimeAt = Time.realtimeSinceStartup; }
    }

    // Everyone the matchmaker put in the match has joined the room.
    public static bool AllPlayersConnected
    {
        get
        {
            // False outside a room. The local player is never waited on, and an empty PlayerIds
            // list counts as everyone present.
            if (!IsInRoom || GameRoom.CurrentRoom == null) return false;
            foreach (int id in Instance.PlayerIds)
                if (id != MyPlayer.Me.ID && GameRoom.CurrentRoom.FindPlayer(id) == null) return false;
            return true;
        }
    }

    // A fresh room holding only the local player; the same room rejoined keeps its settings.
    static GameRoom EnterRoom(string id, int maxPlayers)
    {
        GameRoom old = GameRoom.CurrentRoom;
        // Connection data is reset and a new GameRoom is built on every entry, even for the same
        // id.
        if (CheetahImplementation.Instance != null) CheetahImplementation.Instance.resetData();
        GameRoom room = new GameRoom(id);
        // Of the old room only the metadata carries over, and the master role only when the local
        // player held it; a different id takes the requested player limit instead.
        if (old != null && old.ID == id)
        {
            room.Metadata = old.Metadata;
            if (old.MasterClient == MyPlayer.Me) room.MasterClient = MyPlayer.Me;
        }
        else room.MaxPlayers = maxPlayers;
        GameRoom.CurrentRoom = room;
        // Only custom rooms pick a UDP server, and they pick it from CurrentRegion, so JoinRoom
        // sets the region first.
        if (JoinRoomType == MultiplayerMenuType.USER_SELECT) MatchmakingHelper.Instance.setUdpServer(GameConfig.GetUdpServer(CurrentRegion));
        MyPlayer.Me.SetBasicMetadata();
        MyPlayer.Me.ClearMetadata();
        MyPlayer.Me.IsConnected = true;
        room.Players.Add(MyPlayer.Me);
        // The room counts as joining, not joined, until _OnJoinedRoom or _OnJoinRoomFailed reports
        // back.
        IsInRoom = false;
        IsJoinedRoom = false;
        IsJoiningRoom = true;
        return room;
    }

    static void ResetFlags()
    {
        IsInRoom = false;
        IsJoinedRoom = false;
        IsJoiningRoom = false;
    }

    /// <summary>
    /// Common fields of every /room request: the room, the user, the region and the multiplayer
    /// version.
    /// </summary>
    static JsonObject RoomBody(string roomId)
    {
        var body = new JsonObject();
        body["roomId"] = roomId;
        body["userId"] = MyPlayer.Me.ID;
        body["region"] = CurrentRegion;
        body["version"] = Backend.Instance.MultiplayerVersion;
        return body;
    }

    static void RoomRequest(string path, JsonObject body)
    {
        // Failures are only logged, and the local state the caller already changed is not rolled
        // back.
        Backend.Instance.Request(path, body, r => { if (!r.success) Debug.LogError("Room request failed: " + r); });
    }

    #region connection
    public static void Disconnect()
    {
        // Flags are reset at once, without waiting for _OnDisconnected.
        if (DisconnectFunc != null) DisconnectFunc();
        ResetFlags();
    }

    public static void GetRoomList()
    {
        if (GetRoomListFunc != null) GetRoomListFunc();
    }

    /// <summary>
    /// Unlike the overload above, this asks the backend directly and hands the raw response to the
    /// callback.
    /// </summary>
    public static void GetRoomList(string version, string region, Action<Backend.JsonResponse> callback)
    {
        var body = new JsonObject();
        body["version"] = version;
        body["region"] = region;
        Backend.Instance.Request("/room/list", body, callback);
    }

    public static void UpdatePlayerMetadata()
    {
        // Does nothing without a room or for an IslineRoom; UpdateRoomMetadata keeps the same
        // guard.
        if (GameRoom.CurrentRoom == null || GameRoom.CurrentRoom.IslineRoom) return;
        if (UpdatePlayerMetadataFunc != null) UpdatePlayerMetadataFunc();
    }

    public static void UpdateRoomMetadata()
    {
        if (GameRoom.CurrentRoom == null || GameRoom.CurrentRoom.IslineRoom) return;
        if (UpdateRoomMetadataFunc != null) UpdateRoomMetadataFunc();
    }
    #endregion

    #region custom rooms
    public static void OnResetState()
    {
        // Returns to custom-room mode with all join flags cleared.
        JoinRoomType = MultiplayerMenuType.USER_SELECT;
        isConnectFight = false;
        ResetFlags();
    }

    // Opens a new room named after the player, with the password from the create menu if one is on.
    public static void CreateRoom(int maxPlayers)
    {
        JoinRoomType = MultiplayerMenuType.USER_SELECT;
        // A password applies only when useRoomPassword is above 0; otherwise the password stays
        // empty.
        string password = CloudPlayerPrefs.Instance.GetInt("useRoomPassword", 0) > 0 ? CloudPlayerPrefs.Instance.GetString("roomPassword", string.Empty) : string.Empty;
        // The id joins the player's ID and a timestamp, so each creation gets a new id and
        // EnterRoom starts from fresh settings.
        string id = MyPlayer.Me.ID + "_" + U2.TimeUtils.GetTimeStamp();
        GameRoom room = EnterRoom(id, maxPlayers);
        // The creator is made master before InitRoom runs, and because of this _OnJoinedRoom later
        // applies the create-menu settings.
        room.MasterClient = MyPlayer.Me;
        room.RoomMaxPlayers = maxPlayers;
        room.FriendlyName = MyPlayer.Me.UsernameNormal;
        room.Password = password;
        room.SetMetadataItem("isEncrypt", string.IsNullOrEmpty(password) ? 0 : 1);
        room.InitRoom();
        // Key type 6 goes with a password and 7 without, the same rule JoinRoom1 and
        // JoinRoomFromFightEnd use.
        if (JoinRoomFunc != null) JoinRoomFunc(id, string.IsNullOrEmpty(password) ? 7 : 6);
    }

    public static void JoinRoom(string region, string roomId, int maxPlayers, int keyType)
    {
        // The region is set before EnterRoom, which reads it for the UDP server, and it stays in
        // place for later room requests.
        CurrentRegion = region;
        JoinRoomType = MultiplayerMenuType.USER_SELECT;
        EnterRoom(roomId, maxPlayers);
        if (JoinRoomFunc != null) JoinRoomFunc(roomId, keyType);
    }

    // Joins a listed room; a locked room is only entered with its password.
    public static void JoinRoom1(string roomId, string password)
    {
        GameRoom listed = Rooms.Find(r => r.ID == roomId);
        // The password is checked against the listed room. A room missing from Rooms is joined
        // without a check, and a wrong password only shows a popup.
        if (listed != null && listed.HasPassword && listed.Password != password)
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ROOM_LOCKED"), ScriptLocalization.Get("ROOM_PASSWORD_ENTER"), null, true);
            return;
        }
        JoinRoomType = MultiplayerMenuType.USER_SELECT;
        // Stored under the same roomPassword key that CreateRoom reads.
        CloudPlayerPrefs.Instance.SetString("roomPassword", password ?? string.Empty);
        // The player limit comes from the listing, or is 8 for an unlisted room.
        GameRoom room = EnterRoom(roomId, listed != null ? listed.MaxPlayers : 8);
        // The listed metadata is copied in unless it is already the same object.
        if (listed != null && room.Metadata != listed.Metadata) room.SetMetadata(listed.Metadata);
        if (JoinRoomFunc != null) JoinRoomFunc(roomId, string.IsNullOrEmpty(password) ? 7 : 6);
    }

    // Back in the lobby after a custom race: the room is joined again for the next race.
    public static void JoinRoomFromFightEnd(string roomId, string password)
    {
        // Clears the isConnectFight flag that ClearMetadata set after the custom race, before the
        // room is entered again.
        isConnectFight = false;
        JoinRoomType = MultiplayerMenuType.USER_SELECT;
        EnterRoom(roomId, 8);
        if (JoinRoomFunc != null) JoinRoomFunc(roomId, string.IsNullOrEmpty(password) ? 7 : 6);
    }

    public static void quickEnterRoom()
    {
        // Picks the first open room without a password that still has space; if there is none, a
        // new 2-player room is created.
        foreach (GameRoom room in Rooms)
        {
            if (room.IsOpen && !room.HasPassword && room.PlayerCount < room.MaxPlayers)
            {
                JoinRoom1(room.ID, string.Empty);
                return;
            }
        }
        CreateRoom(2);
    }

    public static void ExitRoom(string roomId)
    {
        // Only the server is told; DisconnectFunc is not called here.
        RoomRequest("/room/exit", RoomBody(roomId));
        MyPlayer.Me.IsReadyForCustomRace = false;
        ResetFlags();
    }

    public static void changeReadyState(string roomId, bool ready)
    {
        // The ready state travels in player metadata, and then the custom race screen refreshes.
        MyPlayer.Me.IsReadyForCustomRace = ready;
        UpdatePlayerMetadata();
        if (OnRefreshCustomRaceController != null) OnRefreshCustomRaceController();
    }

    // The lobby is open again: the master reopens the room and everyone starts unready.
    public static void changeRoomState(string roomId)
    {
        MyPlayer.Me.IsReadyForCustomRace = false;
        UpdatePlayerMetadata();
        // Only the master reopens the room to new joiners.
        if (MyPlayer.Me.IsMaster && GameRoom.CurrentRoom != null)
        {
            GameRoom.CurrentRoom.IsOpen = true;
            UpdateRoomMetadata();
        }
        var body = RoomBody(roomId);
        // Every player sends this state request, master or not.
        body["state"] = 0;
        RoomRequest("/room/state", body);
    }

    public static void startRoomRace(string roomId)
    {
        // Starting marks the local player ready before the start request is sent.
        MyPlayer.Me.IsReadyForCustomRace = true;
        UpdatePlayerMetadata();
        RoomRequest("/room/start", RoomBody(roomId));
    }

    public static void roomKickPlayer(string roomId, int playerId)
    {
        // The player is removed locally only when found in the current room; the kick request is
        // sent either way.
        MyPlayer player = GameRoom.CurrentRoom != null ? GameRoom.CurrentRoom.FindPlayer(playerId) : null;
        if (player != null)
        {
            GameRoom.CurrentRoom.KickPlayer(player);
            UpdateRoomMetadata();
        }
        var body = RoomBody(roomId);
        body["kickId"] = playerId;
        RoomRequest("/room/kick", body);
    }
    #endregion

    #region race
    // The matchmaker's bots join every client's room; the master drives them.
    public static void CreateRacingLeagueBots(JsonArray infos)
    {
        GameRoom room = GameRoom.CurrentRoom;
        if (room == null || infos == null) return;
        foreach (object item in infos)
        {
            JsonObject info = item as JsonObject;
            if (info == null) continue;
            int id = info.GetInt("id", 0);
            // Bots already in the room are skipped, so repeating the same list adds nobody twice.
            if (room.FindPlayer(id) != null) continue;
            // An unknown car name falls back to a random car. The name falls back to username and
            // then "Player", the rank to 0 and the difficulty to 1.
            CarInfo car = CarManager.Instance.GetCarByName(info.GetString("car", string.Empty)) ?? CarManager.Instance.GetRandomCar();
            string name = info.GetString("name", info.GetString("username", "Player"));
            room.Players.Add(MyPlayer.CreateMultiplayerBot(id, name, info.GetInt("rank", 0), car, info.GetFloat("difficulty", 1f), info));
        }
        // Bot metadata is refreshed once, after the whole list is added.
        MyPlayer.UpdateBotMetadata();
    }

    public static void RemoveBots()
    {
        GameRoom room = GameRoom.CurrentRoom;
        if (room == null) return;
        // Both bot types are dropped from the active list and from the disconnected list.
        room.Players.RemoveAll(p => p.PlayerType == MyPlayer.Type.BOT || p.PlayerType == MyPlayer.Type.ONLINE_BOT);
        room.DisconnectedPlayers.RemoveAll(p => p.PlayerType == MyPlayer.Type.BOT || p.PlayerType == MyPlayer.Type.ONLINE_BOT);
    }

    // After a race the results are cleared; a finished custom race goes back to its lobby room.
    public static void ClearMetadata()
    {
        // Worked out before anything is cleared: true only while in a room during a multiplayer
        // custom race.
        isConnectFight = IsInRoom && GameManager.GlobalSettings.IsMultiplayer && GameManager.GlobalSettings.raceType == GameManager.RaceType.CUSTOMRACE;
        GameRoom room = GameRoom.CurrentRoom;
        if (room == null)
        {
            MyPlayer.Me.ClearMetadata();
            return;
        }
        foreach (MyPlayer p in room.Players) p.ClearMetadata();
        // Disconnected players are forgotten, so the next race starts with only those still
        // present.
        room.DisconnectedPlayers.Clear();
    }
    #endregion

    #region callbacks from the connection
    public static void _OnJoinCustomLobby(bool success, int code)
    {
        // The popup is hidden either way. Success marks the room joined but leaves IsInRoom as it
        // is, and opens the lobby only when it is not already open.
        PopupController.Instance.Hide();
        if (success)
        {
            IsJoinedRoom = true;
            if (MenuStateController.Instance.CurrentMenuState != MenuState.CUSTOMRACE_LOBBY)
                MenuStateController.Instance.OpenMenu(MenuState.CUSTOMRACE_LOBBY);
        }
        else
        {
            Debug.LogError("Join custom room failed, code " + code);
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("CANNOT_JOIN_ROOM_TITLE"), ScriptLocalization.Get("CANNOT_JOIN_ROOM_REASON1"), null, true);
        }
    }

    // Until the server names another master the local player leads the room. The master of a custom room opens it
    // with the settings of the create menu.
    public static void _OnJoinedRoom()
    {
        IsInRoom = true;
        IsJoinedRoom = true;
        IsJoiningRoom = false;
        GameRoom room = GameRoom.CurrentRoom;
        // This check runs before the null fallback below, so only a master set earlier, by
        // CreateRoom or kept on a rejoin, opens the room with the create-menu settings.
        if (room.MasterClient == MyPlayer.Me && JoinRoomType == MultiplayerMenuType.USER_SELECT)
        {
            room.IsOpen = true;
            CustomRaceHelper.Instance.SetRoomSettings();
        }
        if (room.MasterClient == null) room.MasterClient = MyPlayer.Me;
        // InitRoom runs only for the master, and only once per room.
        if (MyPlayer.Me.IsMaster && !room.IsInited()) room.InitRoom();
        if (OnJoinedRoom != null) OnJoinedRoom();
        if (OnRefreshCustomRaceController != null) OnRefreshCustomRaceController();
    }

    public static void _OnJoinRoomFailed()
    {
        // Flags are cleared before listeners hear of the failure.
        ResetFlags();
        if (OnJoinRoomFailed != null) OnJoinRoomFailed();
    }

    // A player the master sent away (the room's kickPlayers) leaves the lobby and is told why.
    public static void _OnDisconnected()
    {
        ResetFlags();
        if (OnDisconnected != null) OnDisconnected();
        // The kick check runs after the listeners, and only while the custom race lobby is open.
        if (GameRoom.CurrentRoom != null && GameRoom.CurrentRoom.IsPlayerKicked(MyPlayer.Me) && MenuStateController.Instance != null
            && MenuStateController.Instance.CurrentMenuState == MenuState.CUSTOMRACE_LOBBY)
        {
            UnityEngine.Object.FindObjectOfType<CustomRaceController>().OnBackButton();
            PopupController.Instance.ShowPlainText("Cannot join room", "You are banned from room.", null, true);
        }
    }

    public static void _OnConnectionDropped()
    {
        if (OnConnectionDropped != null) OnConnectionDropped();
    }

    public static void _OnPlayerConnected(MyPlayer player)
    {
        GameRoom room = GameRoom.CurrentRoom;
        // A returning player moves from the disconnected list back to the players, and the
        // Contains check keeps a repeated report from adding them twice.
        room.DisconnectedPlayers.Remove(player);
        if (!room.Players.Contains(player)) room.Players.Add(player);
        player.IsConnected = true;
        // The master of a custom room keeps its player count current and hands its settings to the newcomer.
        if (MyPlayer.Me.IsMaster && JoinRoomType == MultiplayerMenuType.USER_SELECT) UpdateRoomMetadata();
        if (OnRefreshCustomRaceController != null) OnRefreshCustomRaceController();
    }

    public static void _OnPlayerDisconnected(MyPlayer player)
    {
        GameRoom room = GameRoom.CurrentRoom;
        // The reverse move, with the same guard against duplicates.
        room.Players.Remove(player);
        if (!room.DisconnectedPlayers.Contains(player)) room.DisconnectedPlayers.Add(player);
        player.IsConnected = false;
        if (OnRefreshCustomRaceController != null) OnRefreshCustomRaceController();
    }

    public static void _OnMasterSwitched(MyPlayer player)
    {
        GameRoom.CurrentRoom.MasterClient = player;
        // Bot metadata is refreshed because the master drives the bots.
        MyPlayer.UpdateBotMetadata();
        if (OnRefreshCustomRaceController != null) OnRefreshCustomRaceController();
    }

    public static void _OnRoomsUpdated(string region)
    {
        if (OnRoomsUpdated != null) OnRoomsUpdated(region);
    }
    #endregion
}
