/*
 * Room settings screen. On enable, the button label depends on whether a room is already joined,
 * and the player-count option is hidden when the previous menu was the custom race lobby. Leaving
 * the screen raises OnSettingsClosed. The create button makes a new room when none is joined;
 * otherwise it applies the settings and opens the lobby.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;

public class RoomCreateController : BaseMenuController
{
	public static event Action OnSettingsClosed;

	public TextMeshProUGUI buttonText;
	public GameObject OptionPlayerCount;

	private void Start()
	{
	}

	private void OnEnable()
	{
		if (MultiplayerHelper.IsJoinedRoom)
		{
			buttonText.text = I2.Loc.ScriptLocalization.Get("OK");
		}
		else
		{
			buttonText.text = I2.Loc.ScriptLocalization.Get("CREATE_ROOM");
		}
		OptionPlayerCount.SetActive(!(MenuStateController.Instance.PreviousMenuState == MenuState.CUSTOMRACE_LOBBY));

	}

	private void OnDisable()
	{
		// Fires on every disable, whether the user confirmed or just navigated away.
		if (RoomCreateController.OnSettingsClosed != null)
		{
			RoomCreateController.OnSettingsClosed();
		}
	}

	public void OnTrackButton()
	{
		MenuStateController.Instance.OpenMenu(MenuState.TRACK_SELECT);
	}

	public void OnCreateRoom()
	{
		if (!MultiplayerHelper.IsJoinedRoom)
		{
			MultiplayerHelper.CreateRoom(2);
			return;
		}
		CustomRaceHelper.Instance.SetRoomSettings();
		MenuStateController.Instance.OpenMenu(MenuState.CUSTOMRACE_LOBBY);
	}
}
