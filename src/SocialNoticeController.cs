/*
 * Sub-menu host that hides all three notice panels, shows the one chosen by args[0], and passes
 * the callback and the full args on to it.
 */
using UnityEngine;
using ZalreTra;

public class SocialNoticeController : BaseMenuController
{
	public SocialNoticeAddFriend addFriendNotice;
	public SocialNoticeFriendRequest friendRequestNotice;
	public SocialNoticeInviteJoinRoom inviteJoinRoomNotice;

	private SocialNoticeBase GetSocilNotice(SocialNoticeType openState)
	{
		addFriendNotice.gameObject.SetActive(false);
		friendRequestNotice.gameObject.SetActive(false);
		inviteJoinRoomNotice.gameObject.SetActive(false);
		if (openState == SocialNoticeType.AddFriend)
		{
			return addFriendNotice;
		}
		else if(openState == SocialNoticeType.FriendRequest)
		{
			return friendRequestNotice;
		}
		else if(openState == SocialNoticeType.InviteJoinRoom)
		{
			return inviteJoinRoomNotice;
		}
		// Any other type falls back to the add-friend notice.
		return addFriendNotice;
	}

	public override void Init(System.Action<bool> callBack, params object[] args)
	{
		base.Init(callBack, args);
		SocialNoticeBase socialNotice = GetSocilNotice((SocialNoticeType)args[0]);
		socialNotice.gameObject.SetActive(true);
		socialNotice.Init(callBack, args);
	}
}
