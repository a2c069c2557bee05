/*
 * Runs the multiplayer session for a Unity scene as a single active instance. It joins a room over
 * HTTP, then opens the "WS_Skidstorm_OutSide" websocket control channel and, in UDP mode, a
 * "Skidstorm_Udp" channel. Incoming packets are dispatched on their leading two-byte op type.
 * Update drives the outgoing traffic: player state, pings and server-time requests. Server
 * messages that carry a long key are acknowledged with op 16, and the key is remembered in
 * hasRecvMesFlag so a repeat is re-acknowledged but not re-applied. Outgoing ready (12) and finish
 * (14) messages wait in sendInfo and are resent on ping ticks until the server echoes their key in
 * its own op 16.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJson;
using System.Text;
using I2.Loc;

public class CheetahImplementation : MonoBehaviour {
	/// <summary>
	/// Set by the first instance to be enabled; while another instance holds it, OnEnable resets
	/// local state but registers no handlers.
	/// </summary>
	public static CheetahImplementation Instance;
	public enum ConnectionType {
		TCP,
		UDP
	}
	
	/// <summary>
	/// UDP sends player state and an extra ping over "Skidstorm_Udp"; TCP sends player state over
	/// the control websocket. OnPrefsLoaded forces UDP when the loaded prefs are shared.
	/// </summary>
	public ConnectionType GameConnectionType = ConnectionType.UDP;
	
	/// <summary>
	/// Seconds between player-state sends: 0.1 / 1.5 ≈ 0.0667 s, about 15 sends per second.
	/// </summary>
	public float SendRate = 0.1f / 1.5f;
	private float SendRateTcp = 0.1f;
	
	/// <summary>
	/// Seconds between server-time requests; a new request is held back while a previous one is
	/// still unanswered.
	/// </summary>
	public float ServerTimeSyncRate = 3.0f;
	public float PingInterval = 1.0f;
	public float RequestMetadataInterval = 1.0f;

	private float SendTimer = 0.0f;
	private float SendTimerTcp = 0.0f;
    /// <summary>
    /// Realtime at which the last op 5 request was sent; the reply halves the elapsed time to
    /// estimate one-way delay.
    /// </summary>
    private float serverTimeStart;

	/// <summary>
	/// Join response JSON; its "masterId" seeds roomMasterId, which UpdatePlayer consumes once and
	/// then resets to -1.
	/// </summary>
	private SimpleJson.JsonObject roomResponse;
	private int roomMasterId;
	private string roomId;

	private float serverTimeSyncTimer = 0.0f;
	private float pingTimer = 0.0f;
	private float metadataTimer = 0.0f;
	
	/// <summary>
	/// Ping buffer reused between calls and reallocated only when header length changes, so
	/// GetPingPacket returns the same array each time.
	/// </summary>
	private byte[] udpPingPacket;
	/// <summary>
	/// One-byte ping payload appended after the UDP header; IsPingPacket recognises replies by this
	/// trailing byte.
	/// </summary>
	private byte[] pingPacket = new byte[]{ 1 };
	/// <summary>
	/// Header buffer reused by GetUdpHeader and resized only when the room id's byte length
	/// changes.
	/// </summary>
	private byte[] udpHeaderBytes = new byte[16];
	/// <summary>
	/// -1 means no pending master switch; UpdatePlayer reports a switch only when this is above 0.
	/// </summary>
	private int latestMasterId = -1;
	
	public float printPingNumDiffTime = 0;
	/// <summary>
	/// Counts op 10000 ping replies; OperateShowPingNum resets it once more than a second has
	/// accumulated.
	/// </summary>
	public int nPingCount = 0;
	private int nCountUDP = 0;
	private int nCountTCP = 0;
	/// <summary>
	/// True while an op 5 request is outstanding; the op 5 reply clears it, which lets
	/// HandleServerTime send again.
	/// </summary>
	public bool isHasSendGetServerTime = false;

	private float pingTimeLong = 20.0f;
	/// <summary>
	/// Seconds since the last TCP ping reply: -1 before connecting, zeroed on connect and on each
	/// reply, advanced only during a race by OperatePingData.
	/// </summary>
	private float tcpPingCallbackTimer = -1f;
	private float udpPingCallbackTimer = -1f;

	/// <summary>
	/// A reliable message awaiting server acknowledgement: key is the timestamp sent with it and
	/// echoed back in op 16, id is its op type (12 or 14), timeUse is the finish time for op 14.
	/// </summary>
	public class sendNode {
		public long key = 0;
		public int id = 0;
		public float timeUse = 0f;
	}
	/// <summary>
	/// Pending reliable messages in send order; op 16 removes the entry whose key matches, and
	/// OnConnected clears the whole list.
	/// </summary>
	public List<sendNode> sendInfo = new List<sendNode>();
	/// <summary>
	/// Keys of server messages already acknowledged; cleared only by resetData and OnEnable.
	/// </summary>
	public List<long> hasRecvMesFlag = new List<long>();
        
    // 重置一些标识
    public void resetData()
    {
        // PingNew is zeroed below so that the next op 5 reply is accepted unconditionally, since
        // case 5 accepts any sample while PingNew <= 0.
        this.hasRecvMesFlag.Clear();
        this.bIsRecvAllOKMsg = false;
        NetCheckData.resetData();
        MultiplayerHelper.PingNew = 0;
        InfocCheckGameDelay.resetData();
    }
	/// <summary>
	/// Clears the ping timers, the outstanding-time-request flag and the duplicate-key memory on
	/// every enable, even when another instance owns Instance.
	/// </summary>
	private void OnEnable() {
        isHasSendGetServerTime = false;
        this.tcpPingCallbackTimer = -1f;
        this.udpPingCallbackTimer = -1f;
		this.hasRecvMesFlag.Clear();
        if (Instance == null || Instance == this) {
			Instance = this;
			
			MultiplayerHelper.DisconnectFunc += Disconnect;
			MultiplayerHelper.JoinRoomFunc += JoinRoom;
			MultiplayerHelper.GetRoomListFunc += GetRoomList;
			MultiplayerHelper.UpdatePlayerMetadataFunc += this.UpdatePlayerMetadata;
			MultiplayerHelper.UpdateRoomMetadataFunc += this.UpdateRoomMetadata;
			NetHandler.OnConnected += OnConnected;
			NetHandler.OnReConnected += OnReConnected;
			NetHandler.OnConnectionDropped += OnConnectionDropped;
			NetHandler.OnConnectionFailed += OnConnectionFailed;
			NetHandler.OnDisconnected += OnDisconnected;
            // 监听网络断开的回调
            NetHandler.OnTryReConnected += OnTryReconnect;
            ReceiveSocketData.OnReceivedData += OnReceiveData;
			
			CloudPlayerPrefs.OnLoaded += OnPrefsLoaded;
			
			MyAdManager.OnShowInterstitial += OnShowVideo;
			MyAdManager.OnCloseInterstitial += OnCloseVideo;
			IronSourceHelper.OnShowVideo += OnShowVideo;
			IronSourceHelper.OnCloseVideo += OnCloseVideo;
            // Started only after every handler is attached, so events raised during start already
            // reach this instance.
            NetHandler.Instance.onStart();
		}
    }

	/// <summary>
	/// Detaches every handler unconditionally; removing a delegate that was never added leaves a C#
	/// event unchanged.
	/// </summary>
	private void OnDisable() {
        MultiplayerHelper.DisconnectFunc -= Disconnect;
        MultiplayerHelper.JoinRoomFunc -= JoinRoom;
        MultiplayerHelper.GetRoomListFunc -= GetRoomList;
        MultiplayerHelper.UpdatePlayerMetadataFunc -= this.UpdatePlayerMetadata;
        MultiplayerHelper.UpdateRoomMetadataFunc -= this.UpdateRoomMetadata;
        NetHandler.OnConnected -= OnConnected;
        NetHandler.OnConnectionDropped -= OnConnectionDropped;
        NetHandler.OnConnectionFailed -= OnConnectionFailed;
        NetHandler.OnDisconnected -= OnDisconnected;
        ReceiveSocketData.OnReceivedData -= OnReceiveData;
        CloudPlayerPrefs.OnLoaded -= OnPrefsLoaded;
        MyAdManager.OnShowInterstitial -= OnShowVideo;
        MyAdManager.OnCloseInterstitial -= OnCloseVideo;
        IronSourceHelper.OnShowVideo -= OnShowVideo;
        IronSourceHelper.OnCloseVideo -= OnCloseVideo;
		NetHandler.OnReConnected -= OnReConnected;
        NetHandler.OnTryReConnected -= OnTryReconnect;
        NetHandler.Instance.disConnectHttp();
    }
    /// <summary>
    /// Linear scan; returns true when this key has already been acknowledged.
    /// </summary>
    private bool isHasRecvMessage(long serverFlag)
    {
        for (int i = 0; i < this.hasRecvMesFlag.Count; i++) {
            if (this.hasRecvMesFlag[i] == serverFlag) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Walks the op 18/20 layout without applying anything to reach its trailing 8-byte key: op
    /// (2), joined count byte then that many longs, left count byte then longs, state byte, count
    /// byte N, N floats, N longs, key. Example with 1 joined, 0 left, N = 2: counts at 2, 11 and
    /// 13, state at 12, floats 14–21, ids 22–37, key at 38.
    /// </summary>
    private long getReconnectTimeGamp(byte[] data)
    {
        int index = sizeof(short);
        // ToChar reads two bytes, and the byte cast keeps the low one, which is data[index] on a
        // little-endian machine; the index then moves by one byte only.
        int playerCount = (byte)BitConverter.ToChar(data, index);
        index += sizeof(byte);
        for (int i = 0; i < playerCount; i++) {
            int playerId = (int)BitConverter.ToInt64(data, index);
            index += sizeof(Int64);
        }
        playerCount = (byte)BitConverter.ToChar(data, index);
        index += sizeof(byte);
        for (int i = 0; i < playerCount; i++) {
            int playerId = (int)BitConverter.ToInt64(data, index);
            index += sizeof(Int64);
        }
        int state = (byte)BitConverter.ToChar(data, index);
        index += sizeof(byte);
        byte playerParam = (byte)BitConverter.ToChar(data, index);
        index += sizeof(byte);
        for (int i = 0; i < playerParam; i++) {
            float finishTime = BitConverter.ToSingle(data, index);
            index += sizeof(float);
        }
        for (int i = 0; i < playerParam; i++) {
            int playerId = (int)BitConverter.ToInt64(data, index);
            index += sizeof(Int64);
        }
        long reconnectTimeGamp = BitConverter.ToInt64(data, index);
        return reconnectTimeGamp;
    }
    /// <summary>
    /// new net receive data
    /// linkName ,data and time that receive data
    /// </summary>
    /// <param name="taskLoopName"></param>
    /// <param name="data"></param>
    /// <param name="receiveTime"></param>
    private void OnReceiveData (string taskLoopName, byte[] data, long receiveTime) {
		// All packets are dropped while not in a room, including late replies to earlier requests.
		if (!MultiplayerHelper.IsInRoom) {
			return;
		}
		// Anything shorter than the two-byte op type cannot be dispatched.
		if (data.Length < 2) {
			return;
		}
		
        // get tcp message
        if (taskLoopName == "WS_Skidstorm_OutSide")
		{
            // The op type is read in machine byte order, as are all BitConverter fields in this
            // method.
            short opType = BitConverter.ToInt16 (data, 0);
			switch (opType)
            {
			    // server time
			    case 5:
                    // Clears the outstanding flag whether or not this sample is accepted below.
                    isHasSendGetServerTime = false;
                    // Half the round trip is taken as the one-way delay.
                    double serverDelayTime = (Time.realtimeSinceStartup - serverTimeStart) / 2;
                    // Only the lowest-delay sample so far updates ServerTime. Example: PingNew is
                    // 80 and the new half-trip is 0.05 s; 50 ≤ 80, so ServerTime becomes the
                    // server ms / 1000 + 0.05 and PingNew becomes 50.
                    if (MultiplayerHelper.PingNew <= 0 || (int)(serverDelayTime * 1000) <= MultiplayerHelper.PingNew) {
			    	    long serverTimeInt = BitConverter.ToInt64(data, 2);
				        MultiplayerHelper.ServerTime = (decimal)serverTimeInt / 1000 + (decimal)serverDelayTime;
                        MultiplayerHelper.PingNew = (int)(serverDelayTime * 1000);
                    }
                    // PingShow always holds the latest sample, accepted or not.
                    MultiplayerHelper.PingShow = (int)(serverDelayTime * 1000);
			    break;

			    // [1] the room's metadata (JSON), handed on from its master
			    case 1:
                        // Payload after the two-byte op is UTF-8 JSON, the same form
                        // UpdateRoomMetadata sends.
                        GameRoom.CurrentRoom.SetMetadata(Encoding.UTF8.GetString(data, 2, data.Length - 2).ToJson());
				break;

			    // [3] a player's metadata (JSON), handed on by the room
			    case 3:
                        JsonObject playerMetadata = Encoding.UTF8.GetString(data, 2, data.Length - 2).ToJson();
                        // The player id comes from the JSON "id" field, or -1 when it is absent.
                        UpdatePlayer(playerMetadata.GetInt("id", -1), playerMetadata);
				break;

			    // [8] a player connected (long: connecterID)
			    case 8:
                        // Layout: op (2), player id long at 2 (truncated to int), key long at 10.
                        int playerInId = (int)BitConverter.ToInt64(data, 2);
                        this.serverFlag = BitConverter.ToInt64(data, 10);
                        // A repeated key is acknowledged again so the server sees the ack, but the
                        // join is not applied twice.
                        if (this.isHasRecvMessage(this.serverFlag)) {
                            this.HandleGameDataAccept(this.serverFlag);
                            return;
                        }
                        // The local player's own join is acknowledged but not added through
                        // UpdatePlayer here.
                        if (playerInId != MyPlayer.Me.ID) {
                            UpdatePlayer(playerInId, null);
				        }
                        this.HandleGameDataAccept(this.serverFlag);
                        Debug.Log("WS_NEW_PlayerIn player in id =" + playerInId + "key ="+BitConverter.ToInt64(data, 10) + "time =" + Time.realtimeSinceStartup);
				break;
			    // [9] a player disconnected
			    case 9:
                        // Same layout as op 8: player id long at 2, key long at 10.
                        int playerOutId = (int)BitConverter.ToInt64(data, 2);
                        this.serverFlag = BitConverter.ToInt64(data, 10);
                        if (this.isHasRecvMessage(this.serverFlag)) {
                            this.HandleGameDataAccept(this.serverFlag);
                            return;
                        }
                        if (playerOutId != MyPlayer.Me.ID) {
					    MyPlayer disconnectedPlayer = GameRoom.CurrentRoom.FindPlayer(playerOutId);
					    if (disconnectedPlayer != null) {
						    MultiplayerHelper._OnPlayerDisconnected(disconnectedPlayer);
					    }
                        }
                    this.HandleGameDataAccept(this.serverFlag);
                    Debug.Log("WS_NEW_PlayerOut player in id =" + playerOutId);
                        NetCheckData.playerOut(playerOutId);
				break;
                // [13] servertodclient start game
                case 13:
			    	// Players are marked ready before the duplicate check, so a repeated op 13
			    	// still sets the flags.
			    	foreach (MyPlayer startPlayer in GameRoom.CurrentRoom.Players) {
					    startPlayer.IsReadyToRace = true;
				    }
				    foreach (MyPlayer startPlayer in GameRoom.CurrentRoom.DisconnectedPlayers) {
					    startPlayer.IsReadyToRace = true;
                    }
                        // Layout: op (2), server start time in ms at 2, key at 10.
                        long serverStartTime = BitConverter.ToInt64(data, 2);
                    this.serverFlag = BitConverter.ToInt64(data, 10);
                    if (this.isHasRecvMessage(this.serverFlag)) {
                        this.HandleGameDataAccept(this.serverFlag);
                        return;
                    }
                        // Seconds plus StartDelay. Example: 1,000,000 ms with StartDelay 3 gives
                        // startAt 1003.
                        Race.Instance.startAt = (decimal)serverStartTime / 1000 + (decimal)Race.Instance.StartDelay;
                        this.HandleGameDataAccept(this.serverFlag);
                        Debug.Log("WS_NEW_ALLOk startAtTime = " + Race.Instance.startAt);
                    // Delay statistics come only from the first all-ok. Example: startAt 1003 and
                    // ServerTime 1001.2 give _allOkDelayTime 1800 ms; _gameState 0 marks a normal
                    // start.
                    if(!this.bIsRecvAllOKMsg) {
                        InfocCheckGameDelay._allOkDelayTime = (int)(Race.Instance.startAt * 1000 - MultiplayerHelper.ServerTime * 1000);
                        InfocCheckGameDelay._gameState = 0;
                        InfocCheckGameDelay._pingForDelayTime = MultiplayerHelper.PingShow;
                    }
                    this.bIsRecvAllOKMsg = true;
                    NetCheckData.refreshPlayerState();
				break;

			    // TCP 信令ping回复
			    case 10000:
                        // A websocket ping reply resets the TCP silence timer.
                        tcpPingCallbackTimer = 0f;
				     this.nPingCount++;
					
				break;

			    // [15] gametodclient finish msg from other person
			    case 15:
                        // Unlike ops 8, 9 and 13, the key sits at offset 2. The finishing player's
                        // id long follows at 10 and a float finish time at 18.
                        this.serverFlag = BitConverter.ToInt64(data, 2);
                        if (this.isHasRecvMessage(this.serverFlag)) {
                            this.HandleGameDataAccept(this.serverFlag);
                            return;
                        }
				    // The end time is recorded only for the first finish in the room.
				    if (!GameRoom.CurrentRoom.AnyPlayerFinished) {
                            NetCheckData._endTime = Time.realtimeSinceStartup;
                    }
                    this.HandleGameDataAccept(this.serverFlag);
                    int countPos = 10;
                        int playerIDToRun = (int)BitConverter.ToInt64(data, countPos);
                        countPos += sizeof(Int64);
                        float finishTimeFromServer = BitConverter.ToSingle(data, countPos);
                        MyPlayer finishPlayer = GameRoom.CurrentRoom.FindPlayer(playerIDToRun);
					    if (finishPlayer != null) {
                            finishPlayer.TotalTime = finishTimeFromServer;
					    }
                        Debug.Log("WS_NEW_OtherClientFinished id =" + playerIDToRun + " time =" + finishTimeFromServer);
				break;

                // gameto client reconnect params
                // type = 18
                case 18:
                    // type = 20
                    case 20:
                        // The key is the last field, so it is found by a full pre-walk before
                        // anything is applied.
                        this.serverFlag = this.getReconnectTimeGamp(data);
                        if (this.isHasRecvMessage(this.serverFlag)) {
                            this.HandleGameDataAccept(this.serverFlag);
                            return;
                        }
                        // Decodes again from just after the op type, now applying each section;
                        // the index must advance exactly as in getReconnectTimeGamp.
                        int index = sizeof(short);
                        string debugMsg = string.Empty;
                        // Joined players: every id except the local one goes through UpdatePlayer.
                        int playerCount = (byte)BitConverter.ToChar(data, index);
                        index += sizeof(byte);
                        debugMsg += "playerin ids =";
                        for (int i = 0; i < playerCount; i++) {
                            int playerId = (int)BitConverter.ToInt64(data, index);
                            if (playerId != MyPlayer.Me.ID) {
                                UpdatePlayer((int)playerId, null);
                            }
                            index += sizeof(Int64);
                            debugMsg += "    " + i + "=" + playerId;
                        }
                        debugMsg += "   |  ";
                        playerCount = (byte)BitConverter.ToChar(data, index);
                        index += sizeof(byte);
                        debugMsg += "playerOut ids =";
                        // Left players are looked up among disconnected players first and then
                        // active ones, and the local player is never reported.
                        for (int i = 0; i < playerCount; i++) {
                            int playerId = (int)BitConverter.ToInt64(data, index);
                            MyPlayer connectedPlayer = GameRoom.CurrentRoom.FindPlayerInDisConnected((int)playerId);
                            if (connectedPlayer == null) {
                                connectedPlayer = GameRoom.CurrentRoom.FindPlayer((int)playerId);
                            }
                            if (playerId != MyPlayer.Me.ID && connectedPlayer != null) {
                                MultiplayerHelper._OnPlayerDisconnected(connectedPlayer);
                            }
                            index += sizeof(Int64);
                            debugMsg += string.Empty + i + "=" + playerId;
                        }
                        debugMsg += "   |  ";
                        int state = (byte)BitConverter.ToChar(data, index);
                        debugMsg += "state = " + state;
                        index += sizeof(byte);
				        // State 1 means the race has started, so every known player is marked
				        // ready, and two extra longs follow the key.
				        if (state == 1) {
					        foreach (MyPlayer player in GameRoom.CurrentRoom.Players) {
						        player.IsReadyToRace = true;
					        }
					        foreach (MyPlayer player in GameRoom.CurrentRoom.DisconnectedPlayers) {
						        player.IsReadyToRace = true;
					        }
				        }
                        // N finish times are followed by N player ids in the same order.
                        byte playerParam = (byte)BitConverter.ToChar(data, index);
                        index += sizeof(byte);
                        List<float> finishTimeList = new List<float>();
                        for (int i = 0; i < playerParam; i++) {
                            float finishTime = BitConverter.ToSingle(data, index);
                            finishTimeList.Add(finishTime);
                            index += sizeof(float);
                        }
                        for (int i = 0; i < playerParam; i++) {
                            int playerId = (int)BitConverter.ToInt64(data, index);
                            // Only times above 10 count as real finishes; a time of 10 or less,
                            // including 0, leaves TotalTime unchanged.
                            if (finishTimeList[i] > 10) {
                                MyPlayer finishedPlayer = GameRoom.CurrentRoom.FindPlayer((int)playerId);
                                if (finishedPlayer == null) {
                                    finishedPlayer = GameRoom.CurrentRoom.FindPlayerInDisConnected((int)playerId);
                                }
                                if (finishedPlayer == null) {
                                    // The id is skipped for an unknown player too, keeping the
                                    // index aligned with the next field.
                                    index += sizeof(Int64);
                                    continue;
                                }
                                finishedPlayer.TotalTime = finishTimeList[i];
                                Debug.Log("WS_NEW_OtherClientFinished jtester id =" + playerId + " time =" + finishTimeList[i]);
                            }
                            index += sizeof(Int64);
					    }

                        long reconnectTimeGamp = BitConverter.ToInt64(data, index);
					    debugMsg += "    retInfo = " + reconnectTimeGamp;
                            // Acknowledged with the key read in place, which is the same value the
                            // pre-walk returned.
                            this.HandleGameDataAccept(reconnectTimeGamp);
                    index += sizeof(Int64);
                        if (state == 1) {
                            // In state 1 the key is followed by the race start time and the
                            // server's current time, both in ms.
                            long reconnectStartTime = BitConverter.ToInt64(data, index);
					        index += sizeof(Int64);
                    long serverCurrentTime = BitConverter.ToInt64(data, index);
                    debugMsg += "  serverStartTime =" + reconnectStartTime;
                    debugMsg += "  serverCurrentTime =" + serverCurrentTime;

                        // A reconnect adopts the start time only if no all-ok was handled yet and
                        // a Race exists; _gameState 1 means the reconnect came before the start.
                        if (!this.bIsRecvAllOKMsg && Race.Instance != null) {
                            Race.Instance.startAt = (decimal)reconnectStartTime / 1000 + (decimal)Race.Instance.StartDelay;
                            InfocCheckGameDelay._allOkDelayTime = (int)(Race.Instance.startAt * 1000 - MultiplayerHelper.ServerTime * 1000);
                            InfocCheckGameDelay._gameState = 1;
                            InfocCheckGameDelay._pingForDelayTime = MultiplayerHelper.PingShow;
                            // If more than StartDelay has passed since the start, the race is
                            // underway. Example: ServerTime 1010, start 1,000,000 ms (1000 s),
                            // StartDelay 3 gives 10 > 3, so the local player is credited with 7
                            // seconds and _gameState becomes 2.
                            if (MultiplayerHelper.ServerTime - (decimal)reconnectStartTime / 1000 > (decimal)Race.Instance.StartDelay) {
                                InfocCheckGameDelay._gameState = 2;
                                Race.Instance.addPlayerTimeFromNet((float)(MultiplayerHelper.ServerTime - (decimal)reconnectStartTime / 1000 - (decimal)Race.Instance.StartDelay));
                                debugMsg += "  serverDiffTime =" + (serverCurrentTime - reconnectStartTime) / 1000.0f;
                                debugMsg += "  pingTime =" + MultiplayerHelper.PingShow / 1000.0f;
                            }
                            NetCheckData.refreshPlayerState();

                        }
                            // Set only when the reconnect reports state 1.
                            this.bIsRecvAllOKMsg = true;
                        }
                        Debug.Log("WS_NEW_GameReconnect  =" + debugMsg + "time =time ="+ Time.realtimeSinceStartup);
                break;
                    case 16:
					// Server acknowledgement of a reliable message; removing the first entry with
					// this key stops its resend.
					long playKey = BitConverter.ToInt64(data, 2);
					for (int i = 0; i <  this.sendInfo.Count; ++i) {
						if (this.sendInfo [i].key == playKey) {
							this.sendInfo.Remove (this.sendInfo [i]);
							break;
						}
					}
				break;
			        case 19:
				        // Player state sent over the websocket; only packets longer than 4 bytes
				        // are deserialized, from offset 2.
				        if (data.Length > 4)
                        {
					        MyPlayer.Deserialize(data, 2);
				        }
                break;
                // [21] gametoclient game message
                case 21:
                        Debug.Log("WS_NEW_GameDataToClient  =");
                        // The popup text comes from localization keys. Its confirm callback marks
                        // the close as client-initiated and closes the control websocket.
                        PopupController.Instance.ShowPlainText(ScriptLocalization.Get("FRIENDS_INFO"), ScriptLocalization.Get("SOCIAL_SHAREING_RACE_STARTED"), (ok) =>
                        {
                            GameManager.isCloseBySelf = true;
                            NetHandler.Instance.OnWsClosedBySelf("WS_Skidstorm_OutSide");
		                }, true, true);
                break;
                default:
				        break;

			    }
		
		// get udp and game message
        } else if (taskLoopName == "Skidstorm_Udp" || taskLoopName == "WS_Skidstorm_Game") {
			// Game-channel packets must carry more than the two-byte op type.
			if (data.Length > 2) {

				// A ping reply only resets the UDP silence timer; everything else is player state.
				if (IsPingPacket(data)) {
                    udpPingCallbackTimer = 0f;
					//Ping receieved, do not parse as game packet
				} else {
                    NetCheckData.refreshRecvTime();

					MyPlayer.Deserialize (data, 2);
				}
			}
        } else {
            Debug.Log("taskLoop not valid: " + taskLoopName);
        }

	}
    /// <summary>
    /// Key of the server message being handled, shared by the cases in OnReceiveData.
    /// </summary>
    private long serverFlag;
	
	/// <summary>
	/// Matches on exact length (the header for the current room and player plus one byte) and on
	/// the trailing payload; header bytes are not compared. Example: room id "12345" gives a header
	/// of 2 + 1 + 5 + 8 = 16, so a ping is 17 bytes.
	/// </summary>
	private bool IsPingPacket(byte[] data) {
		bool isPingPacket = false;
		if (data.Length == (GetUdpHeaderLength() + pingPacket.Length))
        {
			isPingPacket = true;
			for (int i = GetUdpHeaderLength(); i < data.Length; i++) {
				if (data[i] != pingPacket[i - GetUdpHeaderLength()])
				{
					isPingPacket = false;
					break;
				}
			}
		}
		return isPingPacket;
	}

    private float startTime;

    /// <summary>
    /// Each frame opens NetCheckData's frame window and clears its receive count, pumps NetHandler,
    /// runs the in-room send, time, ping and ping-count steps, then closes the window.
    /// </summary>
    private void Update()
    {
        NetCheckData._bStartBegin = true;
        NetCheckData._nRecvCount = 0;
        NetHandler.Instance.onUpdate();
        if (MultiplayerHelper.IsInRoom) {
			HandleSendData();
			HandleServerTime();
			HandlePingPacket();
			this.OperateShowPingNum();
            if (Race.Instance != null) {
                // The silence timers advance only during a race; after the finish they are held at
                // 0.
                if(Race.Instance.RaceState != Race.State.FINISHED) {
                    this.OperatePingData();
                }else {
                    this.tcpPingCallbackTimer = 0f;
                    this.udpPingCallbackTimer = 0f;
                }
            }
        }
        NetCheckData.refreshFrameAmount();
        NetCheckData._bStartBegin = false;
	}

	private void OperateShowPingNum() {
		printPingNumDiffTime += Time.deltaTime;
		// nPingCount resets once more than a second has accumulated, so it approximates replies
		// per second.
		if (printPingNumDiffTime > 1) {
			nPingCount = 0;
			printPingNumDiffTime = 0;
		}
	}
	
	private void OperatePingData() {
		tcpPingCallbackTimer += Time.deltaTime;
        udpPingCallbackTimer += Time.deltaTime;
    }
	
	private void HandleServerTime() {
		// The timer keeps growing while a request is outstanding, so once the reply arrives the
		// next request goes out on the following frame.
		serverTimeSyncTimer += Time.deltaTime;
		if(serverTimeSyncTimer >= ServerTimeSyncRate && !this.isHasSendGetServerTime) {
			serverTimeSyncTimer = 0.0f;
			GetServerTime();
		}
	}

	//Stores and maintains metadata fetched from the master client
	private void RequestMetadata() {
		// Room data is requested first, then data for each non-local player.
		RequestRoomData();

		foreach (MyPlayer player in GameRoom.CurrentRoom.Players) {
			if (player.IsLocal) {
				continue;
			}
			RequestPlayerData(player);
		}
	}

	private void RequestRoomData() {
        if (!MyPlayer.Me.IsMaster) {
            // GetBytes on an int literal yields 4 bytes; on a little-endian machine the first two
            // read as op 2 and two zero bytes follow. Only non-master clients ask.
            byte[] op = BitConverter.GetBytes(2);
            NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", op, op.Length);
        }
	}
	
	private void RequestPlayerData(MyPlayer player) {
        // The id is truncated to one byte, so only ids 0–255 survive; for example, 300 is sent as
        // 44.
        byte playerID = (byte)player.ID;

		byte[] op = BitConverter.GetBytes(4);
		byte[] data = new byte[op.Length + 1];
		System.Buffer.BlockCopy(op, 0, data, 0, op.Length);
        data[op.Length] = playerID;

        NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", data, data.Length);
    }

    
    /* 
	    [Request all data (4)]
	    int 		request type (4)
	    byte 		player ID (1)
    */

	public int GetUdpHeaderLength() { 
        // Must equal the size GetUdpHeader builds: 2 op bytes, 1 length byte, the room id's UTF-8
        // bytes and 8 player id bytes.
        byte[] roomIdBytes = Encoding.UTF8.GetBytes(GameRoom.CurrentRoom.ID);
		byte[] playerIDBytes = BitConverter.GetBytes ((long) MyPlayer.Me.ID);
		return roomIdBytes.Length + 1 + playerIDBytes.Length + sizeof (short);
	}

	/// <summary>
	/// Layout: op short, room id length byte, room id UTF-8, player id as long. Callers receive the
	/// shared udpHeaderBytes array, which the next call overwrites.
	/// </summary>
	public byte[] GetUdpHeader (short type) {
		byte[] opType = BitConverter.GetBytes(type);
		byte[] roomIdBytes = Encoding.UTF8.GetBytes(GameRoom.CurrentRoom.ID);
		// The length is stored in one byte, so a room id over 255 bytes would wrap.
		byte roomIdLength = (byte)roomIdBytes.Length;
		byte[] playerIDBytes = BitConverter.GetBytes ((long) MyPlayer.Me.ID);

		if (udpHeaderBytes.Length != roomIdBytes.Length + 1 + playerIDBytes.Length + opType.Length) {
            udpHeaderBytes = new byte[roomIdBytes.Length + 1 + playerIDBytes.Length + opType.Length];
		}
		System.Buffer.BlockCopy(opType, 0, udpHeaderBytes, 0, opType.Length);
		udpHeaderBytes[opType.Length] = roomIdLength;
        System.Buffer.BlockCopy(roomIdBytes, 0, udpHeaderBytes, opType.Length + 1, roomIdBytes.Length);
        System.Buffer.BlockCopy(playerIDBytes, 0, udpHeaderBytes, opType.Length + 1 + roomIdBytes.Length, playerIDBytes.Length);
        return udpHeaderBytes;
	}

	private byte[] GetPingPacket (byte[] header) {
		// The packet is header followed by the one-byte ping payload, rebuilt into the reused
		// buffer.
		if (udpPingPacket == null || udpPingPacket.Length != header.Length + pingPacket.Length) {
			udpPingPacket = new byte[header.Length + pingPacket.Length];
		}
		System.Buffer.BlockCopy(header, 0, udpPingPacket, 0, header.Length);
		System.Buffer.BlockCopy(pingPacket, 0, udpPingPacket, header.Length, pingPacket.Length);
		return udpPingPacket;
	}
	
	private void HandleSendData() {
		// State is sent only while the local player has a car.
		if(MyPlayer.Me.Car != null) {
			SendTimer += Time.deltaTime;
		    if(SendTimer > SendRate) {
			    // Subtracting instead of zeroing carries the overshoot forward. Example: timer
			    // 0.07 against rate 0.0667 leaves 0.0033, which keeps the average rate steady.
			    SendTimer -= SendRate;
				
				byte[] sendMePlayerData;
                // In UDP mode the state is serialized after an op 17 header that names the room
                // and player; in TCP mode it is sent without a header.
                sendMePlayerData = GameConnectionType == ConnectionType.UDP ? MyPlayer.Me.Serialize(GetUdpHeader(17)) : MyPlayer.Me.Serialize();
                SendData(sendMePlayerData);
		    }
		}
	}
	
	private void HandlePingPacket() {
		pingTimer += Time.deltaTime;
		// On each interval a UDP ping goes out in UDP mode, a websocket ping always goes out, and
		// the oldest pending reliable message is resent.
		if(pingTimer >= PingInterval) {
			pingTimer = 0.0f;
			
			if (GameConnectionType == ConnectionType.UDP) {
				byte[] sendUdpPing = GetPingPacket (GetUdpHeader (10000));
                NetHandler.Instance.postUdpTask("Skidstorm_Udp", sendUdpPing, sendUdpPing.Length);
            }

			byte[] sendTcpPing = GetPingPacket (GetUdpHeader (10000));
			NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", sendTcpPing, sendTcpPing.Length);
            // Only sendInfo[0] is retried, and only if it is op 12 or 14, so later entries wait
            // until it is acknowledged.
            if (this.sendInfo.Count > 0) {
                sendNode data = this.sendInfo[0];
                if(data.id == 12) {
					    handlePlayerReady (true, data);
				} else if (data.id == 14) {
                        handlePlayerFinish (true, data.timeUse, data);
					}
			}
		}
	}

	private void HandleMetadataRequest() {
		metadataTimer += Time.deltaTime;
		// Asks for data on each remote player without a car name, and for room data while the room
		// is not yet initialised.
		if(metadataTimer >= RequestMetadataInterval) {
			metadataTimer = 0.0f;
		
			foreach (MyPlayer player in GameRoom.CurrentRoom.Players) {
				if (player.IsMe) {
					continue;
				}

				if (string.IsNullOrEmpty (player.CarName)) {
					RequestPlayerData(player);
				}
            }
            if (!GameRoom.CurrentRoom.IsInited())
            {
                RequestRoomData();
            }
        }
	}
	
	/// <summary>
	/// Sends over the websocket control channel in TCP mode and over the UDP channel otherwise.
	/// </summary>
	public void SendData(byte[] bytes)
    {
        if (GameConnectionType == ConnectionType.TCP) {
			NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", bytes, bytes.Length);
		} else {
            NetHandler.Instance.postUdpTask("Skidstorm_Udp", bytes, bytes.Length);
		}
	}

	public void SendDataTcp(byte[] bytes)
    {
        // Prefixes the caller's bytes with short op 11 and always uses the websocket control
        // channel.
        short diffIndex = 11;
        byte[] typeBytes = BitConverter.GetBytes(diffIndex);

		byte[] data = new byte[typeBytes.Length + bytes.Length];
		System.Buffer.BlockCopy (typeBytes, 0, data, 0, typeBytes.Length);
        System.Buffer.BlockCopy (bytes, 0, data, typeBytes.Length, bytes.Length);
		NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", data, data.Length);
	}


	/// <summary>
	/// Closes all three channels and then, if delay statistics are pending, uploads and resets
	/// them.
	/// </summary>
	public void Disconnect() {
		NetHandler.Instance.DisconnectWs ("WS_Skidstorm_OutSide");
		NetHandler.Instance.DisconnectWs ("WS_Skidstorm_Game");
		NetHandler.Instance.disconnectUdp ("Skidstorm_Udp");
        if (InfocCheckGameDelay.isNeedUpLoad()) {
            // For a local player who has not finished, _gameState moves to an abandoned form: 0 →
            // 3, 1 → 4, 2 → 5.
            if (MyPlayer.Me != null && !MyPlayer.Me.IsFinished) {
                if (InfocCheckGameDelay._gameState == 0) {
                    InfocCheckGameDelay._gameState = 3;
                }else if (InfocCheckGameDelay._gameState == 1) {
                    InfocCheckGameDelay._gameState = 4;
                }
                else if (InfocCheckGameDelay._gameState == 2) {
                    InfocCheckGameDelay._gameState = 5;
                }
            }
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.CheckAllOKDelay, new object[] { });
            InfocCheckGameDelay.resetData();
        }
    }

    public void JoinRoom(string room, int keyType = 6) {
		if (GameConnectionType == ConnectionType.UDP) {
			try {
				roomId = room;
			} catch (Exception e) {
				Debug.LogError ("Cannot convert '"+ room +"' to long!: " + e.Message);
				MultiplayerHelper._OnJoinRoomFailed();
				return;
			}
		}
		
		// Player ids of 1 or less are rejected before any request goes out.
		if(MyPlayer.Me.ID <= 1) {
			Debug.LogError ("Player ID not valid");
			Debug.LogError("Cannot join room with player id " + MyPlayer.Me.ID);
			MultiplayerHelper._OnJoinRoomFailed();
			return;
		}
        startTime = Time.realtimeSinceStartup;

        if (MultiplayerHelper.JoinRoomType == MultiplayerHelper.MultiplayerMenuType.USER_SELECT)
        {
            PopupController.Instance.ShowWaitForServer(I2.Loc.ScriptLocalization.Get("LOADING"), I2.Loc.ScriptLocalization.Get("WAITING_FOR_SERVER"), null);
        }
        // Opens the control websocket at the socket URL for the region plus
        // /roomId/playerId/control only after the HTTP join succeeds; OnConnected continues the
        // setup.
        JoinRoomHttp(room, keyType, success => {
			if (success) {
				string urlWithControl = GameConfig.GetSocketUrl(MultiplayerHelper.CurrentRegion) + "/" + GameRoom.CurrentRoom.ID + "/" + MyPlayer.Me.ID + "/control";
				CustomConsole.Log ("ConnectOutside: " + urlWithControl);
				NetHandler.Instance.ConnectWs (urlWithControl, "WS_Skidstorm_OutSide");
                startTime = Time.realtimeSinceStartup;
            } else {
				Debug.LogError("Join room failed");
				MultiplayerHelper._OnJoinRoomFailed();
			}
            if (MatchmakingHelper.Instance.IsMatchmakingMode)
            {
                // In matchmaking mode the connection outcome is reported as 1 for success and 4
                // for failure.
                Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Connection, new object[] { 2, (success ? 1 : 4) });
            }
				
        });
	}
    /// <summary>
    /// Maps domain names to IPs. OnGetDomainList fills it, and GetIPByDomain returns the mapped IP
    /// or the domain unchanged when there is no entry.
    /// </summary>
    private Dictionary<string, string> domainDic = new Dictionary<string, string>();
    public string GetIPByDomain(string domain)
    {
        string outIP;
        if(domainDic.TryGetValue(domain, out outIP))
        {
            U2.Debugger.LogFormatColor("red", "把域名:{0} 改成IP:{1}", domain, outIP);
            return outIP;
        }else
        {
            U2.Debugger.LogFormatColor("red", "这个域名:{0} 没有在服务器的解析列表找到", domain);
        }

        return domain;
    }


    public void OnGetDomainList(JsonObject json)
    {
        if (json == null) return;
        U2.Debugger.LogFormatColor("green", "从服务器获取到解析列表 = {0}", json.ToString());

        // Only an "ok" status replaces the map, clearing it and copying every key of "data" with
        // its value's string form.
        if (json.GetString("status", string.Empty) == "ok")
        {
            domainDic.Clear();
            var tempJson = json.GetJson("data");
            foreach(var key in tempJson.Keys)
            {
                domainDic[key] = tempJson[key].ToString();
            }
        }
    }

	/// <summary>
	/// Success is a "code" of 0; a missing code reads as -1 and fails.
	/// </summary>
	private bool HandleResponse(WebRequest response, out JsonObject jsonResponse) {
		jsonResponse = response.ResponseText.ToJson();
		int code = jsonResponse.GetInt ("code", -1);
		return (code == 0);
	}

	private bool HandleResponse(WebRequest response) {
		JsonObject jsonObj = response.ResponseText.ToJson();
		int code = jsonObj.GetInt ("code", -1);
		var result = (code == 0);
		if (!result) {
			Debug.LogError( jsonObj.ToString() );
		}
		return result;
	}

	private void JoinRoomHttp(string room, int keyType, Action<bool> callback) {
        UnityEngine.Debug.Log("Cheetah join room: " + room);
        int lockType = keyType;
        string pwd = "";
        int maxPlayers = 8;

        // The query carries user id, lock key, room id used as both id and name, an empty
        // password, 8 max players, 3 turns and the multiplayer version.
        string url = GameConfig.GetHttpUrl(MultiplayerHelper.CurrentRegion) + "?userId=" + MyPlayer.Me.ID + "&key=" + lockType + "&roomId=" + room + "&roomName=" + room + "&password=" + pwd + "&maxPlayer=" + maxPlayers + "&turns=3&version=" + Backend.Instance.MultiplayerVersion;
        UnityEngine.Debug.Log("url=" + url);


        HttpHelper.Instance.Request(url, null, null, response =>
        {
            JsonObject jsonObj = response.ResponseText.ToJson();
            int code = jsonObj.GetInt("code", -1);
            // Code -8 during matchmaking restarts matchmaking and returns without calling back, so
            // neither success nor failure is reported.
            if (code == -8 && MultiplayerHelper.JoinRoomType == MultiplayerHelper.MultiplayerMenuType.MATCH_MAKE)
            {
                MatchmakingHelper.Instance.ReStartMatchmaking();
                return;
            }
            var result = HandleResponse(response, out roomResponse);

			if(!result) {
				Debug.LogError( roomResponse.ToString() );
			} else {
				roomMasterId = roomResponse.GetInt("masterId", -1);
				// The room id is replaced by the server's "roomId", which becomes "-1" if absent;
				// the websocket URL is built from this value.
				GameRoom.CurrentRoom.ID = roomResponse.GetLong("roomId", -1).ToString();
                if (keyType == 7)
                {
                    // A keyType of 7 also clears the stored room password.
                    CloudPlayerPrefs.Instance.SetString("roomPassword", string.Empty);
                }
                U2.Debugger.LogFormatColor("#66FF66", "Joined room, master client: {0}, roomId = {1}" , roomMasterId , roomId);
			}

            if (MultiplayerHelper.JoinRoomType == MultiplayerHelper.MultiplayerMenuType.USER_SELECT)
            {
                MultiplayerHelper._OnJoinCustomLobby(result, code);
            }
            callback.Invoke(result);
        });
	}
	
	public void GetRoomList() {
		MultiplayerHelper.GetRoomList(Backend.Instance.MultiplayerVersion, MultiplayerHelper.CurrentRegion, response => {
			// The list is cleared before the response is checked, so a failed request leaves it
			// empty and still raises the update event.
			MultiplayerHelper.Rooms.Clear();
			if (response.success) {
                JsonArray roomsJson = null;
                if (response.json.ContainsKey("data"))
                {
                    roomsJson = response.json.GetArray("data");
                } else
                {
                    // Without "data", this returns before _OnRoomsUpdated, so no update event
                    // fires.
                    return;
                }
                foreach (JsonObject roomMetadata in roomsJson) {
					try {
						string roomId = roomMetadata.GetString("id", string.Empty);
						// Rooms with an empty id are skipped, and a room whose metadata throws is
						// logged without stopping the rest.
						if (!string.IsNullOrEmpty (roomId)) {
							GameRoom room = new GameRoom(roomId);
							room.SetMetadata (roomMetadata);
							MultiplayerHelper.Rooms.Add (room);
						}
					} catch (Exception) {
						Debug.LogError("Could not parse room metadata: " + roomMetadata.ToString());
					}
				}
			}
			MultiplayerHelper._OnRoomsUpdated(MultiplayerHelper.CurrentRegion);
        });
	}
	
	private void UpdateRoomMetadata() {
		// Id, player count and max players are refreshed in the metadata before sending; max
		// players comes from settings.
		GameRoom.CurrentRoom.Metadata["id"] = GameRoom.CurrentRoom.ID;
		GameRoom.CurrentRoom.PlayerCount = GameRoom.CurrentRoom.Players.Count;
		GameRoom.CurrentRoom.MaxPlayers = SettingsManager.Instance.GetIntByName("customRaceMaxPlayers");
		
		string metadataString = GameRoom.CurrentRoom.Metadata.ToString();
		// Op 1 is also the op of received room metadata, so other clients apply this JSON in case
		// 1.
		short metadataOpType = 1;

        byte[] opType = BitConverter.GetBytes(metadataOpType);
        byte[] metadataStringBytes = Encoding.UTF8.GetBytes(metadataString);

        byte[] fullMessage = new byte[opType.Length + metadataStringBytes.Length];
        System.Buffer.BlockCopy(opType, 0, fullMessage, 0, opType.Length);
        System.Buffer.BlockCopy(metadataStringBytes, 0, fullMessage, opType.Length, metadataStringBytes.Length);

        NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", fullMessage, fullMessage.Length);
    }
	
	private void UpdatePlayerMetadata() {
		// The id is written into the metadata so receivers can find the player in case 3.
		MyPlayer.Me.Metadata["id"] = MyPlayer.Me.ID;
		
		string metadataString = MyPlayer.Me.Metadata.ToString();
		short metadataOpType = 3;
		// [Player metadata (3)]
		// int 		request type (2)
		// string	 	metadata (n)
		byte[] opType = BitConverter.GetBytes(metadataOpType);
		byte[] metadataStringBytes = Encoding.UTF8.GetBytes(metadataString);
		
		byte[] fullMessage = new byte[opType.Length + metadataStringBytes.Length];
		System.Buffer.BlockCopy(opType, 0, fullMessage, 0, opType.Length);
		System.Buffer.BlockCopy(metadataStringBytes, 0, fullMessage, opType.Length, metadataStringBytes.Length);

        NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", fullMessage, fullMessage.Length);
	}

	private void OnApplicationPause(bool isPause)
    {
        Debug.Log("app pause: netcode");
        NetHandler.Instance.onAppPause(isPause);
    }

    void OnApplicationQuit()
    {
        NetHandler.Instance.onAppQuit();
    }

    private void OnTryReconnect(string taskLoopName, int reconnectTimes)
    {
        if (MyPlayer.Me == null) {
            return;
        }
        if (MyPlayer.Me.Car == null) {
            return;
        }
        // Reconnect attempts count toward the delay statistics only before an all-ok has been
        // handled.
        if(!this.bIsRecvAllOKMsg) {
            InfocCheckGameDelay._reconnectNum++;
        }
        MyPlayer.Me.Car.onShowNetError();
    }

	private void OnReConnected(string taskLoopName, float connectionTime) {
		if (taskLoopName == "WS_Skidstorm_OutSide") {
            // A reconnected control channel requests server time at once, even if an earlier
            // request is still flagged as outstanding.
            GetServerTime();
            if (MyPlayer.Me == null) {
				return;
			}
			if (MyPlayer.Me.Car == null) {
				return;
			}
            MyPlayer.Me.Car.onHideNetError();
        }
    }

    // Callbacks
    private void OnConnected (string taskLoopName, float connectionTime) 
    {
        Debug.Log("CheetahImplementation.OnConnected: " + taskLoopName);
		// On the control channel: reset the TCP timer, open UDP if needed, report the join, drop
		// pending reliable messages, then request server time and room data and refresh own
		// metadata.
		if (taskLoopName == "WS_Skidstorm_OutSide") {
            tcpPingCallbackTimer = 0f;
			if (GameConnectionType == ConnectionType.UDP) {
				ConnectUDP();
			}
			
			MultiplayerHelper._OnJoinedRoom();
			sendInfo.Clear ();

			GetServerTime();
			RequestRoomData();
			MyPlayer.Me.UpdateMetadata();
		} else if (taskLoopName == "Skidstorm_Udp" || taskLoopName == "WS_Skidstorm_Game") {
            CustomConsole.Log ("Cheetah connected game");
            udpPingCallbackTimer = 0f;
		}
	}

	//Master client or room info changed
	public MyPlayer UpdatePlayer(int id, JsonObject metadata = null) {
		// Looks in active players, then disconnected ones, then uses the local player or a new
		// online player. isNew is true whenever the id was not active, so a returning disconnected
		// player is announced again.
		MyPlayer player = GameRoom.CurrentRoom.FindPlayer(id);
		bool isNew = false;
		bool masterSwitched = false;
		
		if (player == null) {
			player = GameRoom.CurrentRoom.FindPlayerInDisConnected(id);
			if (player == null) {
				if (id == MyPlayer.Me.ID) {
					player = MyPlayer.Me;
				} else {
					player = new MyPlayer(MyPlayer.Type.ONLINE_PLAYER);
					player.ID = id;
				}
			}
			isNew = true;
		}
		
		// The master recorded at join is assigned on first sight, and roomMasterId is then cleared
		// so later ids cannot match it.
		if (id == roomMasterId || id == latestMasterId) {
			GameRoom.CurrentRoom.MasterClient = player;
			if (latestMasterId > 0) {
				masterSwitched = true;
				latestMasterId = -1;
			}
			roomMasterId = -1;
		} 
		
		if (metadata != null) {
			player.SetMetadata (metadata);
		}

        if (isNew) {
			MultiplayerHelper._OnPlayerConnected (player);
			// A new remote player triggers a data request; a new local player who is not master
			// asks for room data instead.
			if (!player.IsMe) {
				RequestPlayerData(player);
			} else if (!player.IsMaster) {
				RequestRoomData();
			}
		}
		
		if (masterSwitched) {
			MultiplayerHelper._OnMasterSwitched (player);
        }
        return player;
	}
	
	private void OnDisconnected (string taskLoopName) {
        Debug.Log("CheetahImplementation.OnConnected: " + taskLoopName);
        // A closed connection reports the disconnect, then closes every channel through
        // Disconnect.
        MultiplayerHelper._OnDisconnected();
		Disconnect();
	}

	private void OnConnectionFailed (string connection, float connectionTime) {
        Debug.Log("CheetahImplementation.OnConnected: " + connection);
        MultiplayerHelper._OnJoinRoomFailed();
		Disconnect();
	}

	private void OnConnectionDropped (string connection, string reason) {
        Debug.Log("CheetahImplementation.OnConnected: " + connection);
        MultiplayerHelper._OnConnectionDropped();
        // A dropped connection raises both the dropped and the disconnected events before closing
        // every channel.
        MultiplayerHelper._OnDisconnected();
		Disconnect();
	}

	
	// server time
	private void GetServerTime() {
        // Sets the outstanding flag and start time before sending the two-byte op 5, so the reply
        // in case 5 can measure the round trip.
        isHasSendGetServerTime = true;
        serverTimeStart = Time.realtimeSinceStartup;
        short timeOpType = 5;
        byte[] opType = BitConverter.GetBytes(timeOpType);
        NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", opType, opType.Length);
	}

    //client to server
    private void HandleGameDataAccept(long randnum)
    {
        // Acknowledgement layout: short 16 then the 8-byte key, 10 bytes in all. The key is also
        // remembered so a repeat of the message is not re-applied.
        short optype = 16;
        byte[] opBuf = BitConverter.GetBytes(optype);
        byte[] acceptBuf = BitConverter.GetBytes(randnum);

        byte[] data = new byte[opBuf.Length + acceptBuf.Length];
        System.Buffer.BlockCopy(opBuf, 0, data, 0, opBuf.Length);
        System.Buffer.BlockCopy(acceptBuf, 0, data, opBuf.Length, acceptBuf.Length);
        NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", data, data.Length);
        if (!this.isHasRecvMessage(randnum)) {
            this.hasRecvMesFlag.Add(randnum);
        }
    }
    /// <summary>
    /// Set by op 13, or by op 18/20 with state 1. It limits delay statistics to the first all-ok
    /// and stops a later reconnect from overwriting startAt; resetData clears it.
    /// </summary>
    public bool bIsRecvAllOKMsg = false;
    private bool httpStarted = false;
	//client to server type 12,    player ready
	/// <summary>
	/// Handles the player ready state.
	/// </summary>
	/// <param name="isReSend">If set to <c>true</c> is re send.</param>
	/// <param name="node">Node to resend.</param>
    public void handlePlayerReady(bool isReSend, sendNode node = null) {
		Debug.Log ("jtester handle palyer ready");
		short typeReady = 12;
		byte[] ready = BitConverter.GetBytes (typeReady);

		// A new send uses the current timestamp as its key; a resend reuses the node's key so the
		// server's op 16 can match it, and node must then be non-null.
		long key = U2.TimeUtils.GetTimeStamp();

		if (isReSend) {
            key = node.key;
        }
		byte[] reBytes = BitConverter.GetBytes (key);
		// Layout: short 12 then the 8-byte key. Only first sends are queued in sendInfo.
		byte[] data = new byte[ready.Length + reBytes.Length];
		System.Buffer.BlockCopy(ready, 0, data, 0, ready.Length);
		System.Buffer.BlockCopy(reBytes, 0, data, ready.Length, reBytes.Length);
		NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", data, data.Length);
		
		if (!isReSend) {
			sendNode newNode = new sendNode ();
			newNode.key = key;
			newNode.id = typeReady;
			this.sendInfo.Add (newNode);
        }
	}

	//client to server player finish
	/// <summary>
	/// Handles the player finish
	/// </summary>
	/// <param name="isReSend">If set to <c>true</c> is re send.</param>
	/// <param name="timeUse">Time use.</param>
	/// <param name="node">Node to resend.</param>
	public void handlePlayerFinish(bool isReSend, float timeUse, sendNode node = null) {
        Debug.Log ("jtester handle palyer handlePlayerFinish");
		short typeFinish = 14;
		byte[] finish = BitConverter.GetBytes (typeFinish);

		// A resend takes both the key and the finish time from the node, ignoring timeUse.
		long key = U2.TimeUtils.GetTimeStamp();
        float ttime = timeUse;
        if (isReSend) {
			key = node.key;
			ttime = node.timeUse;
        }
		byte[] reBytes = BitConverter.GetBytes (key);
        byte[] bytTime = BitConverter.GetBytes(ttime);
		// Layout: short 14, float time at 2, key at 6, 14 bytes in all. Unlike op 12, the key
		// comes after the time.
		byte[] data = new byte[finish.Length + reBytes.Length + bytTime.Length];
		System.Buffer.BlockCopy (finish, 0, data, 0, finish.Length);
        System.Buffer.BlockCopy(bytTime, 0, data, finish.Length, bytTime.Length);
        System.Buffer.BlockCopy (reBytes, 0, data, finish.Length + bytTime.Length, reBytes.Length);
		NetHandler.Instance.postWsTask ("WS_Skidstorm_OutSide", data, data.Length);

		if (!isReSend) {
			sendNode newNode = new sendNode ();
			newNode.key = key;
			newNode.id = typeFinish;
			newNode.timeUse = ttime;
			this.sendInfo.Add (newNode);

        }
	}

	public void handleTestReconnect()
    {
        // Sends a bare two-byte op 20; received op 20 packets are decoded by the op 18 branch.
        short op = 20;
        byte[] opType = BitConverter.GetBytes(op);
        byte[] data = new byte[opType.Length];
        System.Buffer.BlockCopy(opType, 0, data, 0, opType.Length);
        NetHandler.Instance.postWsTask("WS_Skidstorm_OutSide", data, data.Length);
    }

	private void ConnectUDP() {
		CustomConsole.Log ("Cheetah connect udp, fetch server" + " UdpServer =" + MatchmakingHelper.Instance.UdpServer);
		// UdpServer must be "host:port"; a missing colon or non-numeric port throws before
		// anything connects.
		string[] ipPort = MatchmakingHelper.Instance.UdpServer.Split(':');
		NetHandler.Instance.connectUdp (ipPort [0], int.Parse (ipPort [1]), "Skidstorm_Udp");
		NetCheckData._udp_ip = ipPort [0] + ":" + ipPort [1];
		return;
	}
	
	private void OnPrefsLoaded(CloudPlayerPrefs prefs) {
		// Shared prefs force UDP; otherwise the connection type is left unchanged.
		if (prefs.IsShared) {
			GameConnectionType = ConnectionType.UDP;
			Debug.LogWarning("Set game connection type to " + GameConnectionType + " from shared");
		}
	}

	private void OnCloseVideo() {
	}
	
	private void OnShowVideo() {
	}
}
