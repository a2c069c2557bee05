/*
 * Polls the backend for a match until the reply's isReady flag is set, then hands the match data
 * to MultiplayerHelper. StartMatchmaking resets state and sends the first request;
 * HandleMatchmakingResponse stores the reply's match object in Response, schedules the next
 * UpdateMatchmaking three seconds later while no match is ready, and on a match records timing,
 * calls InitMarchInfo and raises OnMatchFound. All helper properties read from Response. When a
 * room is joined after a match, JoinedRoom creates bots from playerInfo and the master hides the
 * room.
 */
using SimpleJson;
using UnityEngine;
using System;

public class MatchmakingHelper : MonoBehaviour
{
	public static MatchmakingHelper Instance;
	public JsonObject Response{ get; private set; }

	public bool IsMatchmaking{ get; private set; }

	public static event Action OnMatchmakingStart;

	public static event Action OnMatchmakingUpdateFailed;

	public static event Action OnMatchFound;

	public bool IsMatchmakingMode
	{
		get
		{
			// True only after a match is found while matchmaking is still on.
			return IsMatchmaking && MatchFound;
		}
	}

	private int errorCount;
	public float MatchFoundTimestamp{ get; private set; }

	public float SearchStarted{ get; private set; }

	public float WaitedForPlayersTime
	{
		get
		{
            return Time.realtimeSinceStartup - MatchFoundTimestamp;
		}
	}

	public string LastJoinedRoom{ get; private set; }

	public float SearchTime
	{
		get
		{
            // After a match this measures time since the match was found, not since the search
            // began.
            if(MatchFound)
                return Time.realtimeSinceStartup - MatchFoundTimestamp;
            return Time.realtimeSinceStartup - SearchStarted;
		}
	}

	void Awake()
	{
		// Only the first instance becomes Instance and subscribes to OnJoinedRoom.
		if (Instance == null)
		{
			Instance = this;
			Response = new JsonObject();
			MultiplayerHelper.OnJoinedRoom += JoinedRoom;
		}
	}

	void OnDestroy()
	{
		MultiplayerHelper.OnJoinedRoom -= JoinedRoom;
	}

	#region Helper

	public string Server
	{
		get
		{
			return Response.GetString("server");
		}
	}

	public string GameId
	{
		get
		{
			return Response.GetString("gameId");
		}
	}

	public string Room
	{
		get
		{
			return Response.GetString("room");
		}
	}

	public string Scene
	{
		get
		{
			return Response.GetString("scene");
		}
	}

	public string Key
	{
		get
		{
			return Response.GetString("key");
		}
	}

	public bool MatchFound
	{
		get
		{
			return Response.GetBool("isReady");
		}
	}

	public JsonArray PlayerList
	{
		get
		{
			return Response.GetArray("playerList");
		}
	}

	public int[] swanOrder
	{
		get
		{
			return Response.GetIntArray("pos");
		}
	}

	public string HttpServer
	{
		get
		{
			return "http://" + HttpServerDomain;
		}
	}

	public string HttpServerDomain
	{
		get
		{
			return Response.GetJson("countryInfo").GetString("httpDomain");
		}
	}

	public string TcpServer 
	{
		get
		{
            return "ws://" + TcpServerDomain;
		}
	}

	public string TcpServerDomain
	{
		get
		{
			return Response.GetJson("countryInfo").GetString("tcpDomain");
		}
	}

	public string UdpServer
	{
		get
		{
			return Response.GetString("udpServer");
		}
	}

	public void setUdpServer(string udpserver)
	{
        // Removing first lets Add replace an existing value instead of failing on a duplicate key.
        Response.Remove("udpServer");

        Response.Add("udpServer", udpserver);
	}

	#endregion

	public void ReStartMatchmaking()
	{
		// Stopping first clears IsMatchmaking so StartMatchmaking's guard lets it run again.
		StopMatchmaking();
		Debug.LogError("ReStartMatchmaking");
		StartMatchmaking();
	}

	public void StartMatchmaking()
	{
		if (!IsMatchmaking)
		{
			MultiplayerHelper.Disconnect();

			errorCount = 0;
			// Clearing Response makes MatchFound false, which UpdateMatchmaking needs before it
			// will send a request.
			Response.Clear();
			SearchStarted = Time.realtimeSinceStartup;
			// IsMatchmaking must be set before UpdateMatchmaking, which returns early otherwise.
			IsMatchmaking = true;
			UpdateMatchmaking();
		    Singleton<ZalreTra.SocialPlayer>.Instance.ActState = 4000;
			if (OnMatchmakingStart != null)
				OnMatchmakingStart();
		}
		else
			Debug.LogError("Already matchmaking");
	}

	void HandleMatchmakingResponse(Backend.JsonResponse response)
	{
		U2.Debugger.LogFormatColor("orange", "time = {0}, HandleMatchmakingResponse = {1}", DateTime.UtcNow.ToLongTimeString(), response.ToString());
		if (MatchFound)	//Don't stop the matchmaking if a match was already found. This fixes non local server racing.
			return;
		// Replies that arrive after StopMatchmaking are dropped.
		if (!IsMatchmaking)
			return;
		
		if (!response.success)
		{
			errorCount++;
            // Only the first consecutive failure retries, after three seconds, and not when
            // Backend.IsOldVersion; a second failure in a row raises OnMatchmakingUpdateFailed
            // instead.
            if (errorCount <= 1 && !Backend.IsOldVersion)
			{
				Debug.LogError("Matchmaking request error #" + errorCount + ". Trying again.");
				// Invoke finds the method by name, so renaming UpdateMatchmaking would break the
				// retry.
				Invoke("UpdateMatchmaking", 3f);
			}
			else
			{
				if (OnMatchmakingUpdateFailed != null)
					OnMatchmakingUpdateFailed();
                Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Connection, 1, 4);
			}
		}
		else
		{
			errorCount = 0;
			Response = response.json.GetJson("match");
			if (MatchFound)
			{
				MatchFoundTimestamp = Time.realtimeSinceStartup;
				LastJoinedRoom = GameId;
				Backend.Instance.reportMatchCurrentStage(GameId, 0);
				
				MultiplayerHelper.Instance.InitMarchInfo(Server, Room, Key, PlayerList, swanOrder);
				
				if (OnMatchFound != null)
					OnMatchFound();
                Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Connection, 1, 1);
			}
			else
			{
				Invoke("UpdateMatchmaking", 3f);
			}
		}
	}

	public void UpdateMatchmaking()
	{
		if (MatchFound || !IsMatchmaking)
			return;
		U2.Debugger.LogFormatColor ("red", "UpdateMatchmaking time = {0}", DateTime.UtcNow.ToLongTimeString());
		Backend.Instance.Matchmaking(HandleMatchmakingResponse);
	}

	public void StopMatchmaking()
	{
		// Pending Invoke calls still run, but UpdateMatchmaking then returns without sending.
		IsMatchmaking = false;
	}

	//If we are in a matchmaking race create the racing league bots.
	void JoinedRoom()
	{
		if (IsMatchmaking && MatchFound)
		{
			if (Response.ContainsKey("playerInfo"))
			{
				var infos = Response.GetArray("playerInfo");
				MultiplayerHelper.CreateRacingLeagueBots(infos);
			}
            if (MyPlayer.Me.IsMaster)
            {
                GameRoom.CurrentRoom.IsVisible = false;
            }
		}
	}
}
