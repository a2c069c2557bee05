/*
 * Row for inviting a friend into the current room. The invite button is shown only while the
 * friend's status is idle. A successful InviteToRoom starts a cool-down: the button is hidden,
 * coolDownBg is shown, and statusText counts the seconds down through a once-per-second
 * InvokeRepeating of CheckInvitationCoolDown. The cool-down state is kept in fields, so when
 * SetData rebinds the row it works out the remaining time from the real-time stamp and either
 * resumes the countdown or restores the normal view. Between OnEnable and OnDisable the row
 * listens for room changes and greys out the button when the room is full.
 */
using I2.Loc;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class FriendScrollItemInvitation : FriendScrollItemBase
{
	public Text statusText;
	public Text rankText;
	public Button invitationButton;
	public GameObject coolDownBg;

	/// <summary>
	/// Fetched in SetData and used by OnRoomPlayerChange to switch the button's visual state.
	/// </summary>
	private ButtonHelper _invitationButtonHelper;
	/// <summary>
	/// True while a countdown runs. The timestamp below is Time.realtimeSinceStartup when the
	/// invite succeeded, and the cool-down time is the number of seconds left on screen.
	/// </summary>
	private bool _invitationInCoolDownState = false;
	private float _invitationTimeStamp = -1f;
	private int _invitationCoolDownTime = -1;

	protected override void Awake()
	{
		invitationButton.onClick.AddListener(OnInvitationButton);
	}

	protected override void OnDestroy()
	{
		invitationButton.onClick.RemoveListener(OnInvitationButton);
	}

	void OnEnable()
	{
		CustomRaceController.OnRoomPlayerChange += OnRoomPlayerChange;
	}

	void OnDisable()
	{
		CustomRaceController.OnRoomPlayerChange -= OnRoomPlayerChange;

		// The repeating invoke is cancelled here, but the cool-down flag stays set, so the next
		// SetData can resume or finish the countdown.
		if (_invitationInCoolDownState)
		{
			CancelInvoke("CheckInvitationCoolDown");
		}
	}

	public override void SetData(object data)
	{
		base.SetData(data);

		statusText.text = SocialState.GetStateDesc(_player.status);
		rankText.text = _player.rank.ToString();

		_invitationButtonHelper = invitationButton.GetComponent<ButtonHelper>();
		if (_invitationInCoolDownState)
		{
			// Any running timer is cancelled first so that a rebind never leaves two repeating
			// invokes ticking the same counter.
			CancelInvoke("CheckInvitationCoolDown");

			// Elapsed real time since the invite. For example, if the cool-down were 30 and 12.4
			// seconds had passed, the int cast leaves 17 seconds to show.
			float timeStamp = Time.realtimeSinceStartup - _invitationTimeStamp;
			if (timeStamp >= SocialUtils.InvitationButtonCoolDownTime)
			{
				_invitationInCoolDownState = false;
				coolDownBg.SetActive(false);
				bool isIdle = SocialState.IsIdle(_player.status);
				invitationButton.gameObject.SetActive(isIdle);
				statusText.gameObject.SetActive(!isIdle);
				if (!isIdle)
				{
					statusText.text = SocialState.GetStateDesc(_player.status);
				}
			}
			else
			{
				_invitationCoolDownTime = (int)(SocialUtils.InvitationButtonCoolDownTime - timeStamp);
				coolDownBg.SetActive(true);
				statusText.gameObject.SetActive(true);
				statusText.text = string.Format(ScriptLocalization.Get("FRIENDS_INVITE_COUNTDOWN"), _invitationCoolDownTime);
				// The first tick comes after one second and then one every second.
				InvokeRepeating("CheckInvitationCoolDown", 1f, 1f);
			}
		}
		else
		{
			bool isIdle = SocialState.IsIdle(_player.status);
			invitationButton.gameObject.SetActive(isIdle);
			statusText.gameObject.SetActive(!isIdle);
			if (!isIdle)
			{
				statusText.text = SocialState.GetStateDesc(_player.status);
			}
		}
	}

	private void CheckInvitationCoolDown()
	{
		// Each tick takes one second off the counter. The ticking text uses a plain "{0}s" format,
		// while the text set at the start uses the localized FRIENDS_INVITE_COUNTDOWN string.
		_invitationCoolDownTime--;
		statusText.text = string.Format("{0}s", _invitationCoolDownTime);

		// At zero or below, the countdown stops and the row goes back to the same idle or busy
		// view that SetData shows.
		if (_invitationCoolDownTime <= 0)
		{
			_invitationInCoolDownState = false;
			CancelInvoke("CheckInvitationCoolDown");
			coolDownBg.SetActive(false);
			bool isIdle = SocialState.IsIdle(_player.status);
			invitationButton.gameObject.SetActive(isIdle);
			statusText.gameObject.SetActive(!isIdle);
			if (!isIdle)
			{
				statusText.text = SocialState.GetStateDesc(_player.status);
			}
		}
	}

	private void OnInvitationButton()
	{
		// The level needed to invite is 2 when no contentUnlock JSON is saved. Otherwise it is
		// read from multiplayer.level, with 0 passed as the fallback.
		string contentUnlock = CloudPlayerPrefs.SharedInstance.GetString("contentUnlock", string.Empty);
		int level = 2;
		if (!string.IsNullOrEmpty(contentUnlock))
		{
			SimpleJson.JsonObject unlock = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(contentUnlock);
			SimpleJson.JsonObject multi = unlock.GetJson("multiplayer");
			level = multi.GetInt("level", 0);
		}

		// The friend's level, not the local player's, is compared with the unlock level.
		bool isLevelLimit = _player.level < level;
		if (isLevelLimit)
		{
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, ScriptLocalization.Get("FUNCTION_LOCKED"));
		}
		else if (GameRoom.CurrentRoom.Players.Exists((player) => player.ID == _player.playerId))
		{
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, string.Format(ScriptLocalization.Get("ROOM_JOIN_TOAST"), _player.userName));
		}
		else if (Singleton<SocialFriend>.Instance.InviteToRoom(_player.playerId))
		{
			// start to cool down
			_invitationInCoolDownState = true;
			// Time.realtimeSinceStartup is not affected by Time.timeScale, so the countdown
			// measures wall-clock seconds.
			_invitationTimeStamp = Time.realtimeSinceStartup;
			_invitationCoolDownTime = SocialUtils.InvitationButtonCoolDownTime;
			invitationButton.gameObject.SetActive(false);
			coolDownBg.SetActive(true);
			statusText.gameObject.SetActive(true);
			statusText.text = string.Format(ScriptLocalization.Get("FRIENDS_INVITE_COUNTDOWN"), _invitationCoolDownTime);
			InvokeRepeating("CheckInvitationCoolDown", 1f, 1f);
		}
		else
		{
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
		}
	}

	private void OnRoomPlayerChange(int current, int max)
	{
		// During a cool-down, and for friends who are not idle, the button is left as it is.
		// Otherwise it is disabled when current reaches max and re-enabled when a slot is free,
		// with a duration of 0 so the change is instant.
		if (_invitationInCoolDownState)
		{
			return;
		}

		if (!SocialState.IsIdle(_player.status))
			return;

		if (current >= max)
		{
			invitationButton.interactable = false;
			_invitationButtonHelper.SetTargetState(_invitationButtonHelper.inactiveState, 0f);
		}
		else
		{
			invitationButton.interactable = true;
			_invitationButtonHelper.SetTargetState(_invitationButtonHelper.normalState, 0f);
		}
	}
}
