/*
 * Tracks network health for racing league matches and reports it through InfocManager.
 * NetCheckData keeps static counters shared across the game: four player slots with packet counts
 * and states, the most packets seen in one frame, the longest gap between received packets, and
 * race start and end times. resetData prepares the slots, refreshPlayerState and addPlayer set
 * each slot's state, the refresh and add methods count traffic while a race is running, and
 * uploadData turns the totals into one NetCheckReport row. InfocNetCheckReport names the tables
 * and the eight keys for that row.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NetCheckData
{
	/// <summary>
	/// One slot per player; playerState is -1 for unknown or disconnected, 0 for the local player,
	/// 1 for another connected human and 2 for a bot, as set by addPlayer.
	/// </summary>
	public class playerInfo
	{
		public int playerID;
		public int package_amount;
		public int frame_amount;
		public int trophy_amount;

		public int playerState;

		public playerInfo()
		{
			this.playerID = 0;
			this.package_amount = 0;
			this.frame_amount = 0;
			this.trophy_amount = 0;

			this.playerState = -1;
		}
		public void resetData()
		{
			this.playerID = 0;
			this.package_amount = 0;
			this.frame_amount = 0;
			this.trophy_amount = 0;

			this.playerState = -1;
		}
	}

	/// <summary>
	/// Slots start as null and are created by resetData, which must run before getRealPlayerCount
	/// or uploadData read them.
	/// </summary>
	public static playerInfo[] players=new playerInfo[4];

	public static int _package_amount=0;
	public static int _nopackage_interval = 0;
	public static int _frame_amount=0; 
	public static string _trackName= string.Empty;
	public static int _trophy_amount = 0;
	public static int _realplayer_amount = 0;
	public static string _tcp_ip= string.Empty;
	public static string _udp_ip= string.Empty;

	public static double _startTime = 0;
	public static double _endTime = 0;

	public static bool _bStartBegin = false;
	public static int _nRecvCount = 0;

	public static double _recvPackageTime = 0;
	public static double _recvPackageMaxTime = 0;

    public static void refreshRecvTime(){
        // Methods here return early outside racing league races; when GameManager.Instance is null
        // the check passes.
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return;
        }

		if ( GameRoom.CurrentRoom == null )
			return;
		if ( GameRoom.CurrentRoom.AnyPlayerFinished )
			return;
		if ( Race.Instance == null )
			return;
		if ( Race.Instance.RaceState != Race.State.STARTED )
			return;

		// Zero means no packet timed yet; afterwards each call measures the gap since the previous
		// one and keeps the largest, e.g. calls at 10.0, 10.2 and 10.7 seconds leave a maximum of
		// 0.5.
		if (_recvPackageTime == 0) {
			_recvPackageTime = Time.realtimeSinceStartup;
		} else {
			if ((Time.realtimeSinceStartup - _recvPackageTime) > _recvPackageMaxTime) {
				_recvPackageMaxTime = (Time.realtimeSinceStartup - _recvPackageTime);
			}
			_recvPackageTime = Time.realtimeSinceStartup;

		}
	}

	public static void playerOut(int playerid)
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return;
        }

		// After any player has finished, disconnects no longer change the slot.
		if ( GameRoom.CurrentRoom.AnyPlayerFinished )
			return;

		playerInfo thePlayer = getPlayerByID (playerid);
		if (thePlayer == null) {
			return;
		}
		thePlayer.playerState = -1;
	}

	public static int getRealPlayerCount()
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return 0;
        }

		int nCount = 0;
		for (int i = 0; i < NetCheckData.players.Length; i++) 
		{
			// Every slot that is not a bot is counted, empty ones included, e.g. one bot among
			// four slots gives 3.
			if (NetCheckData.players [i].playerState != 2) {
				nCount++;
			}
		}
		return nCount;
	}

	public static void refreshFrameAmount()
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return;
        }

		if ( GameRoom.CurrentRoom == null )
			return;
		if ( GameRoom.CurrentRoom.AnyPlayerFinished )
			return;
		if ( Race.Instance == null )
			return;
		if ( Race.Instance.RaceState != Race.State.STARTED )
			return;

		// Keeps the most packets received in one frame (CheetahImplementation.Update resets
		// _nRecvCount each frame).
		if (NetCheckData._frame_amount < NetCheckData._nRecvCount) {
			NetCheckData._frame_amount = NetCheckData._nRecvCount;
		}

	}

	/// <summary>
	/// Marks the start time used for race duration in uploadData, then refreshes slot states from
	/// the room.
	/// </summary>
	public static void refreshPlayerState()
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return;
        }

		// RaceGroup开始记录时,刷新当前的玩家状态

		NetCheckData._startTime = Time.realtimeSinceStartup;

		// Connected humans other than the local player become 1 and disconnected humans -1; bots
		// and the local slot keep what addPlayer set.
		foreach ( MyPlayer player in GameRoom.CurrentRoom.Players )
		{
			playerInfo thePlayer = getPlayerByID (player.ID);
			if (thePlayer == null) {
				continue;
			}

			if ( player.PlayerType ==  MyPlayer.Type.BOT || player.PlayerType == MyPlayer.Type.ONLINE_BOT)
			{
			}
			else
			{
				if ( player != MyPlayer.Me ) 
				{
					thePlayer.playerState = 1;
				}
			}
		}
		foreach ( MyPlayer p in GameRoom.CurrentRoom.DisconnectedPlayers )
		{
			playerInfo thePlayer = getPlayerByID (p.ID);
			if (thePlayer == null) {
				continue;
			}

			if ( p.PlayerType ==  MyPlayer.Type.BOT || p.PlayerType == MyPlayer.Type.ONLINE_BOT)
			{
			}
			else 
			{
				if ( p != MyPlayer.Me ) 
				{
					thePlayer.playerState = -1;
				}
			}
		}
	}

	public static void addPlayerRecvCount(int playerid)
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return;
        }

		if ( GameRoom.CurrentRoom == null )
			return;
		if ( GameRoom.CurrentRoom.AnyPlayerFinished )
			return;
		if ( Race.Instance == null )
			return;
		if ( Race.Instance.RaceState != Race.State.STARTED )
			return;

		// Counts every packet per player; the per-frame counter grows only while _bStartBegin is
		// true.
		playerInfo thePlayer = getPlayerByID (playerid);
		if (thePlayer == null) {
			return;
		}
		thePlayer.package_amount += 1;
		if (NetCheckData._bStartBegin == true) {
			NetCheckData._nRecvCount += 1;
		}
	}

	/// <summary>
	/// Looks up the slot holding playerid; when none matches, the first slot with ID 0 is claimed
	/// for it, and when all four are taken the result is null so callers ignore that player. An ID
	/// of 0 matches the first empty slot directly.
	/// </summary>
	public static playerInfo getPlayerByID(int playerid)
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return null;
        }

		if (Utils.ArrayIsNullOrEmpty (NetCheckData.players)) {
			return null;
		}
		for(int i=0;i<NetCheckData.players.Length;i++)
		{
			if (NetCheckData.players [i] != null && playerid == NetCheckData.players [i].playerID) {
				return NetCheckData.players [i];
			}
		}
		for(int i=0;i<NetCheckData.players.Length;i++)
		{
			if (NetCheckData.players [i] != null && NetCheckData.players [i].playerID == 0) {
				NetCheckData.players [i].playerID = playerid;
				return NetCheckData.players [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Bots are marked 2 even when bIsDisconnect is true; players that find no free slot are
	/// skipped.
	/// </summary>
	public static void addPlayer(MyPlayer playerItem,bool bIsDisconnect)
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return;
        }

		playerInfo thePlayer = getPlayerByID (playerItem.ID);
		if (thePlayer != null) 
		{
			if ( playerItem.PlayerType == MyPlayer.Type.BOT || playerItem.PlayerType == MyPlayer.Type.ONLINE_BOT		)
			{
				// 添加Bot，设置playerTye状态为2BOT
				thePlayer.playerState = 2;
			}
			else
			{
				if ( bIsDisconnect ) 
				{
					// RaceGroup开始时，即为断网
					thePlayer.playerState = -1;

				}
				else
				{
					if ( playerItem == MyPlayer.Me)
					{ 
						// 自己标记为0
						thePlayer.playerState = 0;
					}
					else
					{ 
						// 正常players,标记为1
						thePlayer.playerState = 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears every counter and timer and makes sure four live slots exist, creating the array or
	/// any null slot first.
	/// </summary>
	public static void resetData()
	{
		NetCheckData._package_amount=0;
		NetCheckData._nopackage_interval=0;
		NetCheckData._frame_amount=0;
		NetCheckData._trackName= string.Empty;
		NetCheckData._trophy_amount=0;
		NetCheckData._realplayer_amount=0;
		

		NetCheckData._bStartBegin = false;
		NetCheckData._nRecvCount = 0;
		NetCheckData._startTime = 0;
		NetCheckData._endTime = 0;

		NetCheckData._bStartBegin = false;
		NetCheckData._nRecvCount = 0;

		NetCheckData._recvPackageTime = 0;
		NetCheckData._recvPackageMaxTime = 0;

		if (Utils.ArrayIsNullOrEmpty (NetCheckData.players)) {
			NetCheckData.players = new NetCheckData.playerInfo[4];
		}
		for (int i = 0; i < 4; i++) 
		{
			if (NetCheckData.players [i] == null) {
				NetCheckData.players [i] = new NetCheckData.playerInfo ();
			}
			NetCheckData.players [i].resetData ();
		}
	}

	public static void uploadData()
	{
        if(GameManager.Instance != null && GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE){
            return;
        }

		// An end time already set is kept; otherwise the upload time is used.
		if ( NetCheckData._endTime == 0 ) {
			NetCheckData._endTime = Time.realtimeSinceStartup;
		}

		bool bIsRecvData = false;
		for (int i = 0; i < NetCheckData.players.Length; i++) 
		{
			if (NetCheckData.players [i].playerState == 1) {
				bIsRecvData = true;
			}
		}
		// Without a connected remote human nothing is sent; this also keeps nPlayerCount at least
		// 1 for the division below.
		if (!bIsRecvData) {
			return;
		}

		Double dRaceTime = NetCheckData._endTime - NetCheckData._startTime;
		int nPlayerCount = 0;

		int nPackageCount = 0;

		for (int i = 0; i < NetCheckData.players.Length; i++) 
		{
			if (NetCheckData.players [i].playerState == 1) 
			{
				nPackageCount += NetCheckData.players [i].package_amount;
				nPlayerCount += 1;
			}
		}
		// Packets per remote human per second, scaled by 1000 and truncated: 300 packets across 2
		// players over 60 seconds gives 2.5, sent as 2500.
		Double dAveragePackage = (Double)nPackageCount / (Double)nPlayerCount / dRaceTime;

		int nPerPackageAmount = (int)(dAveragePackage * 1000);

		Double recvPackageMaxTmp = NetCheckData._recvPackageMaxTime;
		// Longest packet gap converted from seconds to whole milliseconds, e.g. 0.25 becomes 250.
		int RecvPackageMaxTmp = (int)(recvPackageMaxTmp * 1000);

        // The eight arguments follow the order of the keys listed by InfocNetCheckReport, with the
        // computed rate and gap first.
        InfocManager.Instance.InfocUpLoad(InfocType.NetCheckReport,nPerPackageAmount,RecvPackageMaxTmp,NetCheckData._frame_amount,NetCheckData._trackName,NetCheckData._trophy_amount
			,NetCheckData._realplayer_amount,NetCheckData._tcp_ip,NetCheckData._udp_ip);
	}
}

/// <summary>
/// Network detection reported
/// </summary>
public class InfocNetCheckReport : InfocBase
{
    /// <summary>
    /// Infoc constructor
    /// </summary>
    public InfocNetCheckReport () : base()
    {
    }
    /// <summary>
    /// Set the Infoc table's names
    /// </summary>
    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_netcheck";
        _iosTableName = "skidstormios_netcheck";
    }
    /// <summary>
    /// Set the Infoc keys
    /// </summary>
    protected override void SetInfocKeys()
    {
        // Eight keys, one per argument passed by NetCheckData.uploadData.
        _infocKeys = new List<string>
        {
            "package_amount",
            "nopackage_interval",
            "frame_amount",
			"track",
			"trophy_amount",
			"realplayer_amount",
			"tcp_ip",
			"udp_ip"
        };
    }
}
