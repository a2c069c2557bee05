// GENERATED SKELETON (game multiplayer) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class MultiplayerHelper
{
    public static void _OnConnectionDropped() { }
    public static void _OnDisconnected() { }
    public static void _OnJoinCustomLobby(bool a0, int a1) { }
    public static void _OnJoinedRoom() { }
    public static void _OnJoinRoomFailed() { }
    public static void _OnMasterSwitched(MyPlayer a0) { }
    public static void _OnPlayerConnected(MyPlayer a0) { }
    public static void _OnPlayerDisconnected(MyPlayer a0) { }
    public static void _OnRoomsUpdated(dynamic a0) { }
    public static bool AllPlayersConnected;
    public static void changeReadyState(string a0, bool a1) { }
    public static void changeRoomState(string a0) { }
    public static void ClearMetadata() { }
    public static void CreateRacingLeagueBots(SimpleJson.JsonArray a0) { }
    public static void CreateRoom(int a0) { }
    public static string CurrentRegion;
    public static void Disconnect() { }
    public static event Action DisconnectFunc;
    public static void ExitRoom(string a0) { }
    public static void GetRoomList(dynamic a0, dynamic a1, Action<dynamic> a2) { }
    public static void GetRoomList() { }
    public static event Action GetRoomListFunc;
    public static dynamic Instance;
    public static bool isConnectFight;
    public static bool IsInRoom;
    public static bool IsJoinedRoom;
    public static bool IsJoiningRoom;
    public static void JoinRoom(string a0, string a1, int a2, int a3) { }
    public static void JoinRoom1(string a0, string a1) { }
    public static void JoinRoomFromFightEnd(string a0, string a1) { }
    public static event Action<string, int> JoinRoomFunc;
    public static int JoinRoomType;
    public static event Action OnConnectionDropped;
    public static event Action OnDisconnected;
    public static event Action OnJoinedRoom;
    public static event Action OnJoinRoomFailed;
    public static event Action OnRefreshCustomRaceController;
    public static void OnResetState() { }
    public static event Action<string> OnRoomsUpdated;
    public static int PingNew;
    public static int PingShow;
    public static void quickEnterRoom() { }
    public static void RemoveBots() { }
    public static void roomKickPlayer(string a0, int a1) { }
    public static List<GameRoom> Rooms { get; set; }
    public static decimal ServerTime;
    public static void startRoomRace(string a0) { }
    public static void UpdatePlayerMetadata() { }
    public static event Action UpdatePlayerMetadataFunc;
    public static void UpdateRoomMetadata() { }
    public static event Action UpdateRoomMetadataFunc;
    public static partial class MultiplayerMenuType
    {
        public const int MATCH_MAKE = 0;
        public const int USER_SELECT = 1;
    }
}
