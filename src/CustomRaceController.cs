using System.Collections.Generic;
using System.Linq;
using VallaNex;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class CustomRaceController : BaseMenuController
{
	public static event System.Action OnCustomRaceEnd;
	public static event System.Action<int, int> OnRoomPlayerChange;
	public static event System.Action<bool> OnRoomStart;
	public Text infoText;
	public TMPro.TextMeshProUGUI playerCount;
	public Button settingsButton;
	public Button readyButton;
	public Button garageButton;
	public GameObject readyImgObj;
	public GameObject cancleReadyImgObj;
	public TMPro.TextMeshProUGUI readyImgText;
	public CustomRaceSettingsButton customSettingsButton;
	public Sprite randomTrackIcon;
	public List<CustomRacePlayerItem> items = new List<CustomRacePlayerItem>();

	public MenuChatController chatController;
	public FriendInvitationController friendInvitationController;
	public Button chatButton;
	public GameObject chatPanel;

	private int curPlayerCount;
	private int curMaxPlayerCount;
	private bool isStarting;
	private bool _lastIsMaster;

	private int countDownIndex = 10;
    //聊天信息是否需要清除
    private bool bClearChatMessage = true;
    
    public int getRoomPlayCountDown() {
        return PriviFenSDKUtils.Instance.getRoomPlayCountDown();
    }
	
    void Awake()
	{
		chatButton.onClick.AddListener(OnChatButton);
		MultiplayerHelper.OnRefreshCustomRaceController += RefreshRoom;
	}

	void OnDestroy()
	{
		chatButton.onClick.RemoveListener(OnChatButton);
		MultiplayerHelper.OnRefreshCustomRaceController -= RefreshRoom;
	}

	void OnEnable()
	{
		curPlayerCount = 0;
		curMaxPlayerCount = 0;
		isStarting = false;

        //清除聊天面板信息
        if (bClearChatMessage) {
            chatController.ClearMessages();
            chatController.SetChannel(string.Empty);
            bClearChatMessage = false;
        }

		SocialPlayer.Instance.ActState = ActivityState.CustomRaceWaitingRoom;

        ShowDefault();
        if (readyImgText != null)
        {
          readyImgText.text = MyPlayer.Me.IsMaster ? I2.Loc.ScriptLocalization.Get("START_RACE") : I2.Loc.ScriptLocalization.Get("READY");
            if (!MyPlayer.Me.IsReadyForCustomRace)
            {
                countDownIndex = getRoomPlayCountDown();
                CancelInvoke("CountDownReady");
                InvokeRepeating("CountDownReady", 1.0f, 1.0f);
            }
        }
        friendInvitationController.gameObject.SetActive(true);
        SocialFriend.OnOtherInviteToFriend += OnOtherInviteToFriend;

		if (MultiplayerHelper.isConnectFight)
		{
			MultiplayerHelper.JoinRoomFromFightEnd(GameRoom.CurrentRoom.ID, CloudPlayerPrefs.Instance.GetString("roomPassword", string.Empty).ToString());
		}
		else
		{
			if (GameRoom.CurrentRoom != null)
			{
				MultiplayerHelper.changeRoomState(GameRoom.CurrentRoom.ID);
			}
			RefreshRoom();
		}
	}

	void OnDisable()
	{
		CancelInvoke("CountDownReady");
		SocialFriend.OnOtherInviteToFriend -= OnOtherInviteToFriend;
		friendInvitationController.gameObject.SetActive(false);
    }

	public override void Update()
	{
		if (GameRoom.CurrentRoom == null)
		{
			return;
		}

		base.Update();
		RefreshCountDown();

		SocialPlayer.Instance.ActState = ActivityState.CustomRaceWaitingRoom;
	}

	private void RefreshCountDown()
	{
		bool wasStarting = isStarting;
		isStarting = false;

		if (MultiplayerHelper.IsJoiningRoom)
		{
			infoText.text = I2.Loc.ScriptLocalization.Get("JOINING_ROOM");
		}
		else if (CustomRaceHelper.Instance.StartGameTimer > 0.0f)
		{
			infoText.text = I2.Loc.ScriptLocalization.Get("GAME_STARTS") + " " + CustomRaceHelper.Instance.StartGameTimeLeft.ToString("0.00");
			isStarting = true;
			if (readyButton.interactable)
			{
				readyButton.interactable = (MyPlayer.Me.IsMaster && GameRoom.CurrentRoom.Players.Count > 1) ;
			}

			if (CustomRaceHelper.Instance.StartGameTimeLeft <= 0.0f && !MultiplayerHelper.IsInRoom)
			{
				infoText.text = I2.Loc.ScriptLocalization.Get("CONNECTING");
			}
		}
		else
		{
			string val = string.Empty;
			if (!GameRoom.CurrentRoom.IsOpen)
			{
				val = " <size=24><color=red>(" + (I2.Loc.ScriptLocalization.Get("RACE_IN_PROGRESS").ToUpper()) + ")</color></size>";
			}
			infoText.text = GameRoom.CurrentRoom.FriendlyName + val;
		}
		if (wasStarting != isStarting && OnRoomStart != null)
		{
			OnRoomStart(isStarting);
		}

		if (GameRoom.CurrentRoom.Metadata.ContainsKey("map") && !string.IsNullOrEmpty(MyExtensions.GetString(GameRoom.CurrentRoom.Metadata, "map", string.Empty)))
		{
			string level = MyExtensions.GetString(GameRoom.CurrentRoom.Metadata, "map", string.Empty);
			bool random = GameRoom.CurrentRoom.IsRandomRoom;

			string mapName = I2.Loc.ScriptLocalization.Get("RANDOM_TRACK");
			string mapThumb = string.Empty;
			Sprite image = null;
			if (!random)
			{
				SceneConfig sc = LevelManager.Instance.GetSceneConfig(level);
				mapName = I2.Loc.ScriptLocalization.Get(sc.sceneIds);
                image = sc.sceneIcon;
			}
			else
			{
				image = randomTrackIcon;
			}

			int lapCount = MyExtensions.GetInt(GameRoom.CurrentRoom.Metadata, "turns", 0);
			GameManager.GlobalSettings.LapCount = lapCount;
			customSettingsButton.settingsText.text = mapName;
			customSettingsButton.lapCount.text = "Laps:\n<size=30>" + lapCount.ToString() + "</size>";

            customSettingsButton.levelImage.sprite = image;
			SettingsManager.Instance.Find("customRaceMaxPlayers").SetValue(GameRoom.CurrentRoom.MaxPlayers);
			SettingsManager.Instance.Find("customRaceLapCount").SetValue(lapCount);
			if (random)
			{
				LevelManager.Instance.SetRandomLevel();
			}
			else if (!string.IsNullOrEmpty(level))
			{
				LevelManager.Instance.SetSelectSceneConfig(level);
			}
		}
	}

	private void ShowDefault()
	{
		readyButton.interactable = (MyPlayer.Me.IsMaster && GameRoom.CurrentRoom.Players.Count > 1);
		settingsButton.interactable = false;
		playerCount.text = string.Empty;
		readyImgText.text = string.Empty;
		infoText.text = string.Empty;
		for (int i = 0; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(false);
		}
	}

	public void RefreshRoom()
	{
		bool isAllReady = !GameRoom.CurrentRoom.IsAllReadyForCustomRace && (GameRoom.CurrentRoom.Players.Count > 1);
		bool otherReady = false;
		if (MyPlayer.Me.IsMaster)
			otherReady = GameRoom.CurrentRoom.OtherReadyExceptMe;

		if (_lastIsMaster != MyPlayer.Me.IsMaster) {
			CancelInvoke("CountDownReady");
			InvokeRepeating("CountDownReady", 0.0f, 1.0f);
		}
		_lastIsMaster = MyPlayer.Me.IsMaster;

		readyButton.interactable = MyPlayer.Me.IsMaster ? (!GameRoom.CurrentRoom.IsAllReadyForCustomRace && MyPlayer.Me.IsMaster && !MyPlayer.Me.IsReadyForCustomRace && GameRoom.CurrentRoom.Players.Count > 1) : isAllReady;

		settingsButton.interactable = (!GameRoom.CurrentRoom.IsAllReadyForCustomRace && MyPlayer.Me.IsMaster && !MyPlayer.Me.IsReadyForCustomRace);

        if (readyImgObj)
		{
			if (readyButton.transform.localScale == Vector3.one && readyImgObj.activeInHierarchy && readyImgText.color == new Color(1, 1, 1, 1))
			{
				readyImgObj.GetComponent<Image>().color = MyPlayer.Me.IsMaster ? (new Color(0.16f, 0.67f, 0.94f)) : (new Color(0.07f, 0.56f, 0.13f));
				readyButton.GetComponent<ButtonHelper>().UpdateColors();
			}

			readyImgObj.SetActive(MyPlayer.Me.IsMaster ? true : !MyPlayer.Me.IsReadyForCustomRace);

			if (readyButton.transform.localScale == Vector3.one && readyImgObj.activeInHierarchy && readyImgText.color == new Color(1, 1, 1, 1))
			{
				readyImgObj.GetComponent<Image>().color = MyPlayer.Me.IsMaster ? (new Color(0.16f, 0.67f, 0.94f)) : (new Color(0.07f, 0.56f, 0.13f));
				readyButton.GetComponent<ButtonHelper>().UpdateColors();
			}
		}

		if (cancleReadyImgObj)
		{
			cancleReadyImgObj.SetActive(MyPlayer.Me.IsMaster ? settingsButton.interactable : MyPlayer.Me.IsReadyForCustomRace);
		}

		List<MyPlayer> list = GameRoom.CurrentRoom.Players.OrderBy(((MyPlayer p) => p.ID)).ToList();
		if (list.Count > 0 && !list[0].IsMaster)
		{
			MyPlayer tempPlayer = list[0];
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].IsMaster)
				{
					list[0] = list[i];
					list[i] = tempPlayer;
					break;
				}
			}
		}
		for (int i = 0; i < items.Count; i++)
		{
			if (i < list.Count && !MultiplayerHelper.IsJoiningRoom)
			{
				items[i].gameObject.SetActive(true);
				items[i].SetInfo(list[i]);
			}
			else
			{
				items[i].gameObject.SetActive(false);
			}
		}

		curPlayerCount = GameRoom.CurrentRoom.Players.Count;
		curMaxPlayerCount = GameRoom.CurrentRoom.MaxPlayers;
		if (OnRoomPlayerChange != null)
		{
			OnRoomPlayerChange(curPlayerCount, curMaxPlayerCount);
		}

		playerCount.text = I2.Loc.ScriptLocalization.Get("PLAYERS") + ": " + curPlayerCount + "/" + curMaxPlayerCount;

		chatController.channelID = GameRoom.CurrentRoom.ID;
		ChatController.Instance.ConnectIfNeeded(new string[]{ GameRoom.CurrentRoom.ID });
	}

	public void OnReadyButton()
	{
		bool readyStatus = !MyPlayer.Me.IsReadyForCustomRace;

		CancelInvoke("CountDownReady");
		if (MyPlayer.Me.IsReadyForCustomRace)
		{
			countDownIndex = getRoomPlayCountDown();
            if (readyImgText != null) {
                readyImgText.text = "  " + I2.Loc.ScriptLocalization.Get("READY") + " <size=24><color=#f8ef00ff>" + countDownIndex + "s</color></size>";
            }
			InvokeRepeating("CountDownReady", 1.0f, 1.0f);
		}
		if (MyPlayer.Me.IsMaster)
		{
			MultiplayerHelper.startRoomRace(GameRoom.CurrentRoom.ID);
		}
		else
		{
			MultiplayerHelper.changeReadyState(GameRoom.CurrentRoom.ID, readyStatus);
		}
	}

	public void CountDownReady()
	{
		if (GameRoom.CurrentRoom.Players.Count > 1 && !MyPlayer.Me.IsMaster)
		{
			countDownIndex -= 1;
			if (countDownIndex > 0)
			{
				if (readyImgText != null)
				{
					readyImgText.text = "  " + I2.Loc.ScriptLocalization.Get("READY") + " <size=24><color=#f8ef00ff>" + countDownIndex + "s</color></size>";
				}
			}
			else
			{
                readyImgText.text = MyPlayer.Me.IsMaster ? I2.Loc.ScriptLocalization.Get("START_RACE") : I2.Loc.ScriptLocalization.Get("READY");
				OnReadyButton();
			}
		}

		if (MyPlayer.Me.IsMaster || GameRoom.CurrentRoom.Players.Count == 1)
		{
			countDownIndex = getRoomPlayCountDown();
            readyImgText.text = MyPlayer.Me.IsMaster ? I2.Loc.ScriptLocalization.Get("START_RACE") : I2.Loc.ScriptLocalization.Get("READY") ;
        }


        if (readyButton.transform.localScale == Vector3.one && readyImgObj.activeInHierarchy && readyImgText.color == new Color(1, 1, 1, 1))
		{
			readyImgObj.GetComponent<Image>().color = MyPlayer.Me.IsMaster ? (new Color(0.16f, 0.67f, 0.94f)) : (new Color(0.07f, 0.56f, 0.13f));
			readyButton.GetComponent<ButtonHelper>().UpdateColors();
		}
	}

	public void OnSettingsButton()
	{
        MenuStateController.Instance.OpenMenu(MenuState.CREATE_ROOM);
	}

	public void OnGarageButton()
	{
		MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
	}

	public override void OnBackButton()
	{
		MultiplayerHelper.ExitRoom(GameRoom.CurrentRoom.ID);
	
        bClearChatMessage = true;
#if UNITY_EDITOR || !UNITY_WEBGL
        if (OnCustomRaceEnd != null)
        {
            OnCustomRaceEnd();
        }
#endif
        Debug.Log("custom race back button");
		MenuStateController.Instance.OpenMenu(MenuState.JOIN_CREATE);


		ChatClient.Instance.LeaveRoom(chatController.channelID);

		MultiplayerHelper.Disconnect();
	}

	void OnChatButton()
	{
		chatPanel.SetActive(!chatPanel.activeInHierarchy);
	}

	private void OnOtherInviteToFriend(BasePlayer otherPlayer)
	{
		bool isInRoom = GameRoom.CurrentRoom.Players.Exists(delegate(MyPlayer player)
		{
			return player.ID == otherPlayer.playerId;
		});
		if (isInRoom)
		{
			RedDotManager.Instance.RemoveRedDotKeyMark(RedDotKey.FriendInvite);
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, new object[]
				{
					SocialNoticeType.FriendRequest,
					otherPlayer
				});
		}
	}
}
