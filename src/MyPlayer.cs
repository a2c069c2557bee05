/*
 * Models a race participant (the local player, a local bot, a remote player or a room-shared bot)
 * whose state is stored mostly in inherited JSON metadata behind typed properties. Metadata
 * changes raise a static event, update IsFinished and keep bot metadata in step between the room
 * master and the other clients through the master's "botMetadata" array. Per-frame car state
 * travels separately as fixed-size binary blocks: Serialize packs a header, car bytes, a server
 * timestamp and any included players. Deserialize walks those blocks and hands each one to the
 * matching player's car. CompareTo and the ResultsHelper items order players by finish time, then
 * rank, then ID.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using JsonObject = SimpleJson.JsonObject;

public class MyPlayer : MultiplayerMetadata, IComparable<MyPlayer>
{
    public enum Type
    {
        PLAYER, //Local player
        BOT, //Local bot
        ONLINE_PLAYER, //Player info from metadata
        ONLINE_BOT, //Bot param, must upload by master client
    }

    /// <summary>
    /// Raised after every metadata key change on any player; ResultsHelper listens to it to keep
    /// its result rows current.
    /// </summary>
    public static event Action<MyPlayer, string> OnMetadataChanged;

    public MyPlayer(Type playerType)
    {
        PlayerType = playerType;
    }

    private static MyPlayer _me;
    public bool IsFinished;
    public bool IsConnected = true;

    public ArcadeCarController Car;
    public AIDef botDef;
    public JsonObject botJsonInfo;

    #region MultiplayerMetadata implementation
    protected override bool CanEditMetadata()
    {
        return IsLocal;
    }

    /// <summary>
    /// Runs for every key passed to SetMetadataItem or SetMetadata on this player.
    /// </summary>
    protected override void MetadataChanged(string key)
    {
        if (!IsMe)
        {
            // When the local client is master and this is a shared bot, any change to the bot is
            // republished into the master's "botMetadata" array; when this is the room master
            // publishing "botMetadata", that array is applied to the local bot players.
            if (Me.IsMaster && IsMultiplayerBot)
            {
                UpdateMasterBotMetadata();
            }
            else if (IsMaster && key == "botMetadata")
            {
                UpdateSlaveBotMetadata();
            }
        }

		// A stored time above zero means the player finished; -1 or a missing key means not
		// finished.
		if(key == "time") {
			IsFinished = Metadata.GetFloat(key, -1) > 0f;
		}
        
        if(OnMetadataChanged != null)
        {
            OnMetadataChanged(this, key);
        }
    }
    #endregion

    /// <summary>
    /// Applies the room master's "botMetadata" array to local bot players; each entry is a JSON
    /// string whose "device" field selects the bot.
    /// </summary>
    public static void UpdateSlaveBotMetadata()
    {
        if (GameRoom.CurrentRoom == null || GameRoom.CurrentRoom.MasterClient == null)
        {
            return;
        }

        var metadata = GameRoom.CurrentRoom.MasterClient.Metadata;
        if (metadata.ContainsKey("botMetadata"))
        {
            var botsMetadata = metadata.GetStringArray("botMetadata");

            foreach (var item in botsMetadata)
            {
                var  botJson = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item);
                string device = botJson.GetString("device");
                MyPlayer bot = GameRoom.CurrentRoom.FindPlayer(device);
                if (bot != null)
                {
                    // SetMetadata replaces the bot's whole metadata object, so keys not in the
                    // master's entry are dropped and reported as changed.
                    bot.SetMetadata(botJson);
                }
                else
                {
                    CustomConsole.LogError("Bot not found for metadata: " + item);
                }
            }
        }
    }

    /// <summary>
    /// On the master, rebuilds the "botMetadata" array from every shared bot's metadata;
    /// SetMetadataItem skips the update when the array is unchanged.
    /// </summary>
    public static void UpdateMasterBotMetadata()
    {
        if (GameRoom.CurrentRoom == null)
        {
            return;
        }

        if (Me.IsMaster)
        {

            List<string> botsMetadata = new List<string>();
            foreach (var item in GameRoom.CurrentRoom.GetMultiplayerBots())
            {
                item.Metadata["id"] = item.ID;  //All read ID must be id
                botsMetadata.Add(item.Metadata.ToString());
            }
            Me.SetMetadataItem("botMetadata", botsMetadata.ToArray());
        }
        else
        {
            // A non-master must not publish bot data, so the key is dropped directly without the
            // change hook, and HasChanged still forces the next upload.
            Me.Metadata.Remove("botMetadata");
            Me.HasChanged = true;
        }
    }

    /// <summary>
    /// Refreshes the master's own bot array, then non-masters also pull the master's array into
    /// their bots.
    /// </summary>
    public static void UpdateBotMetadata()
    {
        UpdateMasterBotMetadata();

        if (!Me.IsMaster)
        {
            UpdateSlaveBotMetadata();
        }
    }

    //Note: Sort in users do not depend on this method, don't forget to update playerlistitemtable if this method is changed.
    public int CompareTo(MyPlayer other)
    {
        // A time of zero or below becomes infinity, so unfinished players sort after finished
        // ones: a player with 95.2 seconds sorts before one with -1.
        float time = TotalTime > 0 ? TotalTime : float.PositiveInfinity;
        float otherTime = other.TotalTime > 0 ? other.TotalTime : float.PositiveInfinity;
        if (time > otherTime)
        {
            return 1;
        }
        if (otherTime > time)
        {
            return -1;
        }

        // With equal times the higher rank sorts first: rank 10 against rank 5 returns -1.
        if (Rank < other.Rank)
        {
            return 1;
        }
        if (Rank > other.Rank)
        {
            return -1;
        }

        // The ID is the last tie-breaker, so two distinct players compare equal only when their
        // IDs match.
        return this.ID.CompareTo(other.ID);
    }

    public override string ToString()
    {
        return "Player #" + ID + ": " + Username + " (" + DeviceID + ") IsMaster: " + IsMaster;
    }

    public string ToStringFull()
    {
        return ToString() + ", Rank: " + Rank + ", Car: " + CarName + ", Skin: " + CarSkin;
    }

    public string ToStringSimple()
    {
        return "Player #" + ID;
    }

	#region Properties

	public static MyPlayer Me
	{
		get
		{
			// Created lazily and filled from the profile and the selected car, so the first access
			// needs CarManager, Profile and Backend to be available.
			if (_me == null)
			{
                _me = new MyPlayer(Type.PLAYER);
                _me.SetBasicMetadata();
			}

			return _me;
		}
        set { _me = value; }
	}

    public bool IsMe
    {
        get { return this == Me; }
    }

    public Type PlayerType { get; private set; }

    public bool IsMaster
	{
		// With no current room the local view counts every player as master, including bots.
		get { return GameRoom.CurrentRoom == null || this == GameRoom.CurrentRoom.MasterClient; }
	}
	
	//Note: must NOT change after a photon player is added to room, because the room is sorted by ID.
	private int _ID = 1;
	public int ID
	{
		get
		{
			//No _ID from server? Check for device here.
			if (IsMe && (_ID <= 1 || (Backend.Instance != null && Backend.Instance.deviceType == Backend.DeviceType.TEST_DEVICE)))
			{
				// Re-reads the profile id while no real ID is set, or every time on a test device,
				// falling back to 1.
				_ID = Profile.GetProfile().root.GetInt("id", 1);
			}

			return _ID;
		}

        set
        {
            _ID = value;
        }
	}

	public bool IsLocal
	{
        // IsLocal decides CanEditMetadata, so only the local player and bots can upload metadata.
        get { return IsMe || PlayerType == Type.BOT || PlayerType == Type.ONLINE_BOT; }
	}

	public string DeviceID {
		get {
			// Before a device is stored, the local player reports the backend's device and every
			// other player reports an empty string.
			return Metadata.GetString("device", IsMe? Backend.Instance.myDevice : string.Empty);
		}

		set {
			SetMetadataItem("device", value);
		}
	}

    public float TotalTime
    {
        get
        {
            // -1 is returned while no time is stored.
            return Metadata.GetFloat("time", -1);
        }
        set
        {
            SetMetadataItem("time", value);
            IsFinished = value > 0f;
        }
    }

    public int Rank
    {
        get
        {
            return Metadata.GetInt("rank");
        }
        set
        {
            SetMetadataItem("rank", value);
        }
    }

    public int DeltaRank
    {
        get
        {
            return Metadata.GetInt("deltaRank");
        }
        set
        {
            SetMetadataItem("deltaRank", value);
        }
    }

    public string Username
    {
        // The display name combines the stored username, with "Player" as the default, and the
        // clan tag through ProfileData.GetShowName.
        get { return ProfileData.GetShowName(Metadata.GetString("username", "Player"),Metadata.GetString("clanTag",string.Empty),14) ; }
        set { SetMetadataItem("username", value); }
    }

    public string UsernameNormal
    {
        get { return Metadata.GetString("username", "Player"); }
    }

    public bool PlayerIsMaster 
    {
        get { return Metadata.GetInt("isMaster") == 1; }
        set { SetMetadataItem("isMaster", value); }
    }

    public string CarName
    {
        // While no car is stored, the local player reports the car currently selected in
        // CarManager.
        get { return Metadata.GetString("car", IsMe ? CarManager.Instance.GetSelectedCar().prefabName : string.Empty); }
        set { SetMetadataItem("car", value); }
    }

    public string CarSkin
    {
        get { return Metadata.GetString("skin", string.Empty); }
        set { SetMetadataItem("skin", value); }
    }

    public int CarDriftMark
    {
        get { return Metadata.GetInt("tire"); }
        set { SetMetadataItem("tire", value); }
    }

    public int CarTailSpray
    {
        get { return Metadata.GetInt("nitro"); }
        set { SetMetadataItem("nitro", value); }
    }

    public string Facebook
    {
        get { return Metadata.GetString("facebook"); }
        set { SetMetadataItem("facebook", value); }
    }

    public string Social
    {
        get { return Metadata.GetString("social"); }
        set { SetMetadataItem("social", value); }
    }

    public bool IsReadyForCustomRace
    {
        get { return Metadata.GetInt("isReady") == 1; }
        set { SetMetadataItem("isReady", value); }
    }

    public bool IsReadyToRace
    {
        get { return Metadata.GetBool("isReadyToRace"); }
        set { SetMetadataItem("isReadyToRace", value); }
    }

    public int Placement
    {
        get
        {
            // Unfinished players are placed at the last index of the results list; finished
            // players get their index in the sorted results.
            if(TotalTime > 0)
                return ResultsHelper.Instance.GetPlacement(this);
            else
                return ResultsHelper.Instance.Results.Count-1;
        }
    }

    public int LeagueNumber
    {
        get
        {
            return LeagueManager.Instance.GetLeague(Rank).leagueNumber;
        }
    }

    public CarProperties.Values Upgrades
    {
        // Upgrades are stored as a Base64 string of the serialized values, so the property
        // round-trips through the metadata JSON.
        get { return CarProperties.Values.DeSerialize(Convert.FromBase64String(Metadata.GetString("upgrades"))); }
        set { SetMetadataItem("upgrades", Convert.ToBase64String(CarProperties.Values.Serialize(value))); }
    }

    public bool IsMultiplayerBot
    {
        get { return PlayerType == Type.ONLINE_BOT; }
    }

    #endregion Properties

    #region Construction and Assignment

    /// <summary>
    /// Each property setter below goes through SetMetadataItem, so every field triggers
    /// MetadataChanged and its event.
    /// </summary>
    public void SetBasicMetadata()
    {
        Debug.Log("Set basic metadata");

        string carName = CarManager.Instance.GetSelectedCar().prefabName;
        CarInfo car = CarManager.Instance.GetCarByName(carName);

        Username = Profile.GetProfile().GetUsername();

        Upgrades = CarManager.Instance.GetUpgrades(carName);
        CarName = carName;
        CarSkin = car.GetSelectedSkin().uniqueID;
        CarDriftMark = car.GetSelectedDriftMarkIndex();
        CarTailSpray = car.GetSelectedTailSprayIndex();

        Rank = Profile.GetProfile().root.GetInt("rank");
        Facebook = Profile.GetProfile().profile.GetString("facebook");
        Social = Profile.GetProfile().profile.GetString("social");
        DeviceID = Profile.GetProfile().root.GetString("device", Backend.Instance.myDevice);

        HasChanged = true;
    }


    public void ClearMetadata()
    {
        // Clears the per-race fields; the time of -1 also sets IsFinished to false.
        TotalTime = -1;
        IsReadyForCustomRace = false;
        IsReadyToRace = false;

        DeltaRank = 0;
    }

    protected override void UploadMetadata()
    {
        MultiplayerHelper.UpdatePlayerMetadata();
    }

    #endregion

    #region Serialize and Deserialize

    /// <summary>
    /// The output buffer is kept between calls and reallocated only when the needed size changes,
    /// so a returned array is overwritten by the next Serialize call.
    /// </summary>
    private byte[] serializeData;

    private static int headerByteCount = 8;
    private static int timestampByteCount = 8;
    private static int carBytesCount = 17;

    public List<MyPlayer> IncludePlayersInData = new List<MyPlayer>(3);

    /// <summary>
    /// One player's block: 8 header bytes, 17 car bytes and 8 timestamp bytes, 33 in all.
    /// </summary>
    private static int receiveByteCount { get { return headerByteCount + timestampByteCount + carBytesCount; } }

    public byte[] Serialize()
    {
         // 17 is the UDP header id, as the trailing note names it.
         return Serialize(CheetahImplementation.Instance.GetUdpHeader(17)); //HEADER_ID_RTM_CAR_UPDATE
    }

    public byte[] Serialize(byte[] headerBytes)
    {
        //header + car + timestamp + includes 
        int numBytes = receiveByteCount + (headerBytes.Length - headerByteCount) + receiveByteCount* IncludePlayersInData.Count;
        // A player without a car sends 17 zero bytes in place of car data.
        byte[] carBytes = Car != null ? Car.multiplayerCar.GetWriteData() : new byte[carBytesCount];

        if (serializeData == null || serializeData.Length != numBytes)
        {
            serializeData = new byte[numBytes];
        }

        Buffer.BlockCopy(headerBytes, 0, serializeData, 0, headerBytes.Length);
        Buffer.BlockCopy(carBytes, 0, serializeData, headerBytes.Length, carBytes.Length);
        // The timestamp follows the car bytes and is written as a double.
        Buffer.BlockCopy(BitConverter.GetBytes((double)MultiplayerHelper.ServerTime), 0, serializeData, headerBytes.Length + carBytes.Length, timestampByteCount);

        for (int i = 0; i < IncludePlayersInData.Count; i++)
        {
            byte[] playerBytes = IncludePlayersInData[i].Serialize();
            // Included players are written backwards from the end of the buffer: with an 8-byte
            // header and two included players the buffer is 99 bytes, player 0 lands at offset 66
            // and player 1 at offset 33.
            Buffer.BlockCopy(playerBytes, 0, serializeData, serializeData.Length - (i + 1) * playerBytes.Length, playerBytes.Length);
        }

        return serializeData;
    }


    public void DeSerialize(byte[] bytes, int offset = 0)
    {
        if (Car != null)
        {
            // Reads the layout Serialize writes with an 8-byte header: car data at offset+8 and
            // the timestamp at offset+25.
            double timestamp = BitConverter.ToDouble(bytes, offset + carBytesCount + headerByteCount);

            Car.multiplayerCar.DeserializeData(bytes, timestamp, offset + headerByteCount);
        }
    }


    public static void Deserialize(byte[] bytes, int iOffset = 0)
    {
        if (!MultiplayerHelper.IsInRoom)
        {
            Debug.LogError("Trying to deserialize but not in room! Total bytes: " + bytes.Length);
            return;
        }

        // Packets shorter than one block after iOffset are ignored.
        if (bytes.Length - iOffset < receiveByteCount)
        {
            return;
        }

        for (int offset = iOffset; offset < bytes.Length; offset += receiveByteCount)
        {
            // The first 8 bytes of each block are read as a 64-bit value and cast to int to give
            // the sender's player ID.
            int id = (int)BitConverter.ToInt64(bytes, offset);

            // Blocks about the local player are skipped so that remote data never overrides the
            // local car.
            if (id == Me.ID)
            {
                continue;
            }

            MyPlayer player = GameRoom.CurrentRoom.FindPlayer(id);
            NetCheckData.addPlayerRecvCount(id);
            if (player != null)
            {
                if (Me.IsMaster && player.IsMultiplayerBot)
                {
                    //IMPORTANT: For master should ever ignore bot update here because it is calculated by master
                    continue;
                }

                player.DeSerialize(bytes, offset);
            }
        }
    }

    #endregion

    #region Inefficient methods

    public static MyPlayer CreateMultiplayerBot(int id, string name, int rank, CarInfo car, float difficulty, JsonObject obj = null)
    {
        // The skin is picked by ID modulo the skin count: ID 7 with 3 skins uses skin 1.
        int skinIndex = id % car.Skins.Count;
        
        MyPlayer player = new MyPlayer(Type.ONLINE_BOT);
        player.ID = id;
        player.DeviceID = "bot" + id;
        player.Rank = rank;
        player.Username = name;
        player.CarName = car.prefabName;
        player.CarSkin = car.Skins[skinIndex].uniqueID;
        player.Upgrades = CarManager.Instance.GetUpgrades(car, difficulty);
        player.SetMetadataItem("difficulty", difficulty);
        player.IsReadyForCustomRace = true;

        player.botJsonInfo = obj;
        // When the stored bot result has a positive time, its upgrades are taken from the
        // "upgrades" field of the JSON string in "meta", replacing the difficulty-based ones.
        if(obj != null && obj.GetInt("time",0) > 0)
        {
            JsonObject bResultInfo = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(obj.GetString("meta", string.Empty));
            player.Upgrades = CarProperties.Values.DeSerialize(Convert.FromBase64String(bResultInfo.GetString("upgrades", string.Empty)));
        }

        return player;
    }

    public static MyPlayer CreateMultiplayerBot(int id, string name)
    {
        // Uses rank 0, a random car, difficulty 1 and no stored result.
        return CreateMultiplayerBot(id, name, 0, CarManager.Instance.GetRandomCar(), 1, null);
    }

	#endregion

    bool _failRewardDaily = false;
    public bool GetFailRewardDaily { get { return _failRewardDaily; } }
    public void SetFailRewardDaily(bool fial)
    {
        _failRewardDaily = fial;
    }


}
