/*
 * Wraps a multiplayer room's shared metadata in typed properties and keeps local lists of
 * connected and disconnected players. Getters read Metadata keys, often with defaults, and setters
 * go through SetMetadataItem. The overrides supply the base class hooks: CanEditMetadata allows
 * edits only for the master outside the offline room, changed keys go to the static
 * OnMetadataChanged event, and uploads go through MultiplayerHelper.UpdateRoomMetadata. Player
 * lookups and the ready and finish checks scan the two lists directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using SimpleJson;

public class GameRoom : MultiplayerMetadata
{
	/// <summary>
	/// Static room used by AnyPlayerFinished and IsAllFinished, which scan its lists instead of the
	/// instance's own.
	/// </summary>
	public static GameRoom CurrentRoom;
	public List<MyPlayer> Players = new List<MyPlayer>();
	public List<MyPlayer> DisconnectedPlayers = new List<MyPlayer>();
	public MyPlayer MasterClient;
	public bool IslineRoom = false;
	public static event System.Action<GameRoom, string> OnMetadataChanged;

	public GameRoom(string id)
	{
		this.ID = id;
		// Only the exact id "offlineRoom" sets IslineRoom, which makes CanEditMetadata return
		// false even for the master.
		if (String.Equals (id, "offlineRoom")) {
			this.IslineRoom = true;
		}
		else
			this.IslineRoom = false;
	}

	protected override bool CanEditMetadata()
	{
		return MyPlayer.Me.IsMaster && !this.IslineRoom;
	}

	protected override void MetadataChanged(string key)
	{
		if (OnMetadataChanged != null)
			OnMetadataChanged(this, key);
	}

	public string ID
	{
		get;
		set;
	}

	/// <summary>
	/// Gets if the room is started by matchmaking
	/// </summary>
	/// <value><c>true</c> if the room was matchmaking started; otherwise, <c>false</c>.</value>
	public bool IsRandomRoom
	{
		get
		{
			return Metadata.GetBool("isRandom");
		}
	}

	public bool HasPassword
	{
		get
		{
			// Stored as an int flag; a missing key defaults to 0, so the room counts as
			// unprotected.
			return Metadata.GetInt("isEncrypt", 0) == 1;
		}
	}

	public string Password
	{
		get
		{
			return Metadata.GetString("password");
		}
		set
		{
			SetMetadataItem("password", value);
		}
	}

	public int PlayerCount
	{
		get
		{
			return Metadata.GetInt("playerCount");
		}
		set
		{
			SetMetadataItem("playerCount", value);
		}
	}

	public int TotalPlayerCount
	{
		get
		{
			return Players.Count + DisconnectedPlayers.Count;
		}
	}

	public int MaxPlayers
	{
		get
		{
			return Metadata.GetInt("maxPlayer");
		}
		set
		{
			SetMetadataItem("maxPlayer", value);
		}
	}

	public int RoomMaxPlayers
	{
		get
		{
			return Metadata.GetInt("maxplayer");
		}
		set
		{
			SetMetadataItem("maxplayer", value);
		}
	}

	public bool IsOpen
	{
		get
		{
			return Metadata.GetInt("isVisible", 1) == 1;
		}
		set
		{
			SetMetadataItem("isVisible", value);
		}
	}

	public bool IsVisible
	{
		get
		{
			return Metadata.GetInt("isVisible", 1) == 1;
		}
		set
		{
			SetMetadataItem ("isVisible", value);
		}
	}

	public string FriendlyName
	{
		get
		{
			return Metadata.GetString("roomName", "Room");
		}
		set
		{
			SetMetadataItem("roomName", value);
		}
	}

	public bool HasResults
	{
		get
		{
            // Both checks are needed because the Results setter stores null to clear results while
            // keeping the key.
            return Metadata.ContainsKey("results") && Metadata["results"] != null;
		}
	}

	public JsonObject Results
	{
		get
		{
			JsonObject result = null;
			// A malformed results string is logged and yields null, so callers must handle null
			// even when HasResults is true.
			try
			{
				result = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(Metadata.GetString("results"));
			}
			catch (Exception)
			{
				Debug.LogError("Results json parse error");
			}
			return result;
		}
		set
		{
			SetMetadataItem("results", value != null ? value.ToString() : null);
		}
	}

	public MyPlayer FindPlayer(string device)
	{
		// Connected players are searched first, so a device present in both lists returns its
		// connected entry.
		foreach (var item in Players)
			if (item.DeviceID == device)
				return item;
		foreach (var item in DisconnectedPlayers)
			if (item.DeviceID == device)
				return item;
		return null;
	}

	public MyPlayer FindPlayer(int ID)
	{
		foreach (var item in Players)
			if (item.ID == ID)
				return item;
		return null;
	}

	public MyPlayer FindPlayerInDisConnected(int ID)
	{
		foreach (var item in DisconnectedPlayers)
			if (item.ID == ID)
				return item;
		return null;
	}

	public void RemovePlayer(int ID)
	{
		MyPlayer player = FindPlayer (ID);
		// Removes only the first entry with that ID; an unknown ID does nothing.
		if (player != null)
			Players.Remove (player);
	}

	public void RemovePlayerInDisConnected(int ID)
	{
		MyPlayer player = FindPlayerInDisConnected (ID);
		if (player != null)
			DisconnectedPlayers.Remove (player);
	}

	public bool IsAllReady
	{
		get
		{
            // An empty room counts as all ready here, unlike IsAllReadyForCustomRace, which
            // returns false for zero players.
            for (int i = 0; i < Players.Count; i++)
                if (!Players[i].IsReadyToRace)
					return false;
			return true;
		}
	}

	public bool IsAllReadyForCustomRace
	{
		get
		{
			if (Players.Count == 0)
				return false;
			
            for (int i = 0; i < Players.Count; i++)
                if (!Players[i].IsReadyForCustomRace)
					return false;
			return true;
		}
	}

	public bool OtherReadyExceptMe
	{
		get
		{
			// True when every other connected player is ready for a custom race and the local
			// player is not. Example: with three players, two others ready and me not, count is 2
			// and 2 + 1 == 3 gives true; a lone player gives false.
			if (Players.Count == 1)
				return false;
			
			int count = 0;
            
			for (int i = 0; i < Players.Count; i++)
			{
                if (Players[i].ID != MyPlayer.Me.ID)
                {
                    if (Players[i].IsReadyForCustomRace)
						count++;
				}
			}

			if (count + 1 == Players.Count && !MyPlayer.Me.IsReadyForCustomRace)
				return true;
	
			return false;
		}
	}

	public bool AnyPlayerFinished
	{
		get
		{
			// Disconnected players count too, so a finisher who dropped out still makes this true;
			// IsAllFinished checks connected players only and returns true for an empty list.
			for (int i = 0; i < CurrentRoom.Players.Count; i++)
				if (CurrentRoom.Players[i].IsFinished)
					return true;
			for (int i = 0; i < CurrentRoom.DisconnectedPlayers.Count; i++)
				if (CurrentRoom.DisconnectedPlayers[i].IsFinished)
					return true;
			return false;
		}
	}

	public bool IsAllFinished()
	{
		for (int i = 0; i < CurrentRoom.Players.Count; i++) {
			if (!CurrentRoom.Players [i].IsFinished)
				return false;
		}
		
		return true;
	}

	public int[] SpawnOrder
	{
		get
		{
			return Metadata.GetIntArray("spawnOrder");
		}
	}

	public void InitRoom()
	{
		Debug.Log("Init Room");

		// Builds the indices 0 to 7, reorders them with Shuffle and stores them as spawnOrder,
		// which IsInited then treats as set.
		List<int> order = new List<int>();
		for (int i = 0; i < 8; i++)
			order.Add(i);
		order.Shuffle();

		SetMetadataItem("spawnOrder", order.ToArray());
	}

	public void KickPlayer(MyPlayer player){
		if (MyPlayer.Me.IsMaster) {
			// Appends to the existing kickPlayers array without removing duplicates; non-masters
			// change nothing.
			List<int> list = new List<int> (Metadata.GetIntArray ("kickPlayers"));
			list.Add(player.ID);
			SetMetadataItem ("kickPlayers", list.ToArray());
		}
	}

	public bool IsPlayerKicked(MyPlayer player){
		if(!Metadata.ContainsKey("kickPlayers"))
			return false;
		return Metadata.GetIntArray ("kickPlayers").Contains (MyPlayer.Me.ID);
	}
	public List<MyPlayer> GetMultiplayerBots()
	{
		List<MyPlayer> list = new List<MyPlayer> ();
		foreach (var item in Players) {
			if (item.IsMultiplayerBot)
				list.Add(item);
		}
		return list;
	}

	public bool IsInited()
	{
		// Requires both the key and at least one entry in spawnOrder.
		return Metadata.ContainsKey ("spawnOrder") && this.SpawnOrder.Length > 0;
	}

	protected override void UploadMetadata()
	{
		MultiplayerHelper.UpdateRoomMetadata ();
	}
}
