/*
 * Add-friend notice. Init stores the target player id and fills the message box with one of four
 * localized invitation texts, and the random button swaps in a different one. OK sends the friend
 * request unless the friend list is full, with a toast for each outcome. Listeners are added in
 * OnEnable and removed in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;

public class SocialNoticeAddFriend : SocialNoticeBase
{
	public InputField invitionInput;
	public Button randomButton;

	private int _playerId;
	/// <summary>
	/// Stays -1 until Init picks an index; Range(1, 5) yields 1 to 4 because the int upper bound is
	/// exclusive.
	/// </summary>
	private int invitionRandomIndex = -1;
	
	public override void OnEnable()
	{
		base.OnEnable();
		randomButton.onClick.AddListener(OnRandomButton);
		invitionInput.onValueChanged.AddListener(OnInvitionInputChange);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		randomButton.onClick.RemoveListener(OnRandomButton);
		invitionInput.onValueChanged.RemoveListener(OnInvitionInputChange);
	}

	public override void Init(Action<bool> callBack, params object[] args)
	{
		base.Init(callBack, args);
		// args[0] holds the notice type read by SocialNoticeController, so the player id sits at
		// index 1.
		_playerId = (int)args[1];
		titleText.text = I2.Loc.ScriptLocalization.Get("FRIENDS_SEND");
		invitionRandomIndex = UnityEngine.Random.Range(1, 5);
		invitionInput.text = I2.Loc.ScriptLocalization.Get(string.Format("INVITATION_WORDS{0}", invitionRandomIndex));
		cancleText.text = I2.Loc.ScriptLocalization.Get("CANCEL");
		okText.text = I2.Loc.ScriptLocalization.Get("CONFIRM");
	}

	public override void OnOkButton()
	{
		base.OnOkButton();
		// base.OnOkButton has already invoked the callback and closed the notice before the
		// request is tried.
		if (Singleton<SocialFriend>.Instance.GetSocialFriendCount(FriendType.Friends) < SocialUtils.LocalFriends)
		{
			byte[] inviteReason = null;
			// An unedited preset text is sent as its key wrapped in [em] tags, which
			// SocialNoticeFriendRequest localizes on display; edited text is sent as UTF-8 bytes.
			if (invitionInput.text == I2.Loc.ScriptLocalization.Get(string.Format("INVITATION_WORDS{0}", invitionRandomIndex)))
			{
				inviteReason = System.Text.Encoding.UTF8.GetBytes(string.Format("[em]{0}[/em]", string.Format("INVITATION_WORDS{0}", invitionRandomIndex)));
			}
			else
			{
				inviteReason = System.Text.Encoding.UTF8.GetBytes(invitionInput.text);
			}
			if (Singleton<SocialFriend>.Instance.AddFriend(_playerId, inviteReason))
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Green, I2.Loc.ScriptLocalization.Get("ROOM_INVITATION_TOAST"));
			}
			else
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, I2.Loc.ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
			}
		}
		else
		{
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, I2.Loc.ScriptLocalization.Get("FRIENDS_LIMIT_TOAST"));
		}
	}

	private void OnRandomButton()
	{
		int randomIndex = UnityEngine.Random.Range(1, 5);
		// Draws again until the index differs, so each press changes the text.
		while (invitionRandomIndex == randomIndex)
		{
			randomIndex = UnityEngine.Random.Range(1, 5);
		}
		invitionRandomIndex = randomIndex;
		invitionInput.text = I2.Loc.ScriptLocalization.Get(string.Format("INVITATION_WORDS{0}", invitionRandomIndex));
	}

	private void OnInvitionInputChange(string s)
	{
		invitionInput.text = s;
		if (string.IsNullOrEmpty(s))
		{
			// Empty text disables OK and switches it to the inactive style at once.
			okButton.interactable = false;
			_okButtonHelper.SetTargetState(_okButtonHelper.inactiveState, 0.0f);
		}
		else
		{
			okButton.interactable = true;
			_okButtonHelper.SetTargetState(_okButtonHelper.normalState, 0.0f);
		}
	}
}
