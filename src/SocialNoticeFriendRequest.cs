/*
 * Incoming friend request notice. Init reads the requesting player from args[1] and shows their
 * name and invite message. Accept and reject answer the request after the base has run the
 * callback and closed the notice. A toast reports success, failure or a full friend list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;

public class SocialNoticeFriendRequest : SocialNoticeBase
{
	public Text requestText;
	public Text messageText;

	private BasePlayer _requestPlayer;

	public override void Init(Action<bool> callBack, params object[] args)
	{
		base.Init(callBack, args);
		_requestPlayer = (BasePlayer)args[1];

		titleText.text = I2.Loc.ScriptLocalization.Get("ROOM_FRIENDS_INVITATION");
		requestText.text = string.Format(I2.Loc.ScriptLocalization.Get("ROOM_INVITATION_INFO"), _requestPlayer.userName);

		// A reason wrapped in [em] tags is a localization key; "[em]INVITATION_WORDS2[/em]" splits
		// into one entry, which is localized. Any other text is shown as is.
		if (MyExtensions.Contains(_requestPlayer.inviteReason, new string[] { "[em]", "[/em]" }))
		{
			var splits = _requestPlayer.inviteReason.Split(new string[] { "[em]", "[/em]" }, StringSplitOptions.RemoveEmptyEntries);
			messageText.text = I2.Loc.ScriptLocalization.Get(splits[0]);
		}
		else
		{
			messageText.text = _requestPlayer.inviteReason;
		}

		cancleText.text = I2.Loc.ScriptLocalization.Get("APPLICATION_REJECT");
		okText.text = I2.Loc.ScriptLocalization.Get("APPLICATION_ACCEPT");
	}

	public override void OnCancleButton()
	{
		base.OnCancleButton();
		if (_requestPlayer != null)
		{
			// The rejection is sent as an array holding one player id.
			if (Singleton<SocialFriend>.Instance.AddFriendNO(new int[] { _requestPlayer.playerId }))
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, I2.Loc.ScriptLocalization.Get("FRIENDS_MESSAGE_SUCCES"));
			}
			else
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, I2.Loc.ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
			}
		}
	}

	public override void OnOkButton()
	{
		base.OnOkButton();
		if (_requestPlayer != null)
		{
			// Accepting is refused locally once the friend count reaches SocialUtils.LocalFriends.
			if (Singleton<SocialFriend>.Instance.GetSocialFriendCount(FriendType.Friends) < SocialUtils.LocalFriends)
			{
				if (Singleton<SocialFriend>.Instance.AddFriendOK(_requestPlayer.playerId))
				{
					SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, I2.Loc.ScriptLocalization.Get("FRIENDS_MESSAGE_SUCCES"));
				}
				else
				{
					SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, I2.Loc.ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
				}
			}
			else
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, I2.Loc.ScriptLocalization.Get("FRIENDS_LIMIT_TOAST"));
			}
		}
	}
}
