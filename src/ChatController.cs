/*
 * Singleton wrapper that tracks chat channels around ChatClient. Init sets the user data used for
 * connections. ConnectAndSubscribe registers servers and records them as connecting until each
 * server callback fires. ConnectIfNeeded skips channels that are already connected or still
 * pending.
 */
using UnityEngine;
using VallaNex;
using System.Collections.Generic;

public class ChatController : MonoBehaviour {

	static ChatController _instance;
	/// <summary>
	/// Falls back to searching the scene when Awake has not yet assigned the instance.
	/// </summary>
	public static ChatController Instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType<ChatController>();
			return _instance;
		}
		private set {
			_instance = value;
		}
	}
	
	List<string> channels = new List<string>();
	List<string> connectingRooms = new List<string>();

	void Awake ()
	{
		Instance = this;
	}

	public void Init(string userID)
	{
		SimpleJson.JsonObject user = new SimpleJson.JsonObject();
		user["username"] = userID;
		user["device"] = Backend.Instance.myDevice;
		ChatClient.Instance.userData = user;
	}

	public bool IsConnectingToChannel(string channel)
	{
		return connectingRooms.Contains(channel);
	}

	public bool CanChatInChannel(string channel)
	{
		if(string.IsNullOrEmpty(channel))
			return false;
		
		Server room = Server.Find(channel);
		// True only when a server for the channel exists and its connection reports connected.
		if(room != null && room.connection.IsConnected)
			return true;
		return false;
	}

	public void ConnectAndSubscribe(params string[] newChannels)
	{
		// channels is replaced by the new set, while connectingRooms keeps earlier pending
		// entries; each callback removes one occurrence of its channel.
		channels.Clear();
		channels.AddRange(newChannels);
		connectingRooms.AddRange(newChannels);
		foreach(var channel in newChannels)
		{
			ChatClient.Instance.AddServer(channel, 
				delegate(Server server) 
				{
					connectingRooms.Remove(channel);
				}
			);
		}
	}

	public void ConnectIfNeeded(params string[] newChannels)
	{
		foreach(var channel in newChannels)
		{
			if(CanChatInChannel(channel))
				continue;
			if(IsConnectingToChannel(channel))
				continue;
			
			Debug.Log("connecting to chat channel: " + channel);
			// User data is rebuilt before each single-channel connect, so after a call with
			// several channels, channels holds only the last one connected.
			Init(Profile.GetProfile().GetUsername());
			ConnectAndSubscribe(channel);
		}
	}

	public void SendChatMessage(string channel, object message)
	{
		ChatMessage cm = new ChatMessage(channel, message);
		ChatClient.Instance.SendChatMessage(cm);
	}
}
