/*
 * Sends and receives room invitations as custom social messages. InviteToRoom packs this player's
 * identity, region, room id, level, rank and stored room password into JSON and sends it with code
 * 2. On the receiving side Parse decodes it and shows a social notice, unless this player is not
 * idle or the sender is inside a refusal window. IsFilter returns false, so no version filtering
 * applies.
 */
using System.Text;
using CyvaVik;
using UnityEngine;
using ZalreTra;

public class SocialRoomExNew : Singleton<SocialRoomExNew>, ISocialMsg
{
	public bool InviteToRoom(int tagUserId)
	{
		InviteInfo inviteInfo = new InviteInfo
		{
			playerId = MyPlayer.Me.ID,
			fb = MyPlayer.Me.Facebook,
			sc = MyPlayer.Me.Social,
			name = MyPlayer.Me.Username,
			region = MultiplayerHelper.CurrentRegion,
			roomid = GameRoom.CurrentRoom.ID,
			lv = EconomyHelper.Level,
			rank = MyPlayer.Me.Rank,
			password = CloudPlayerPrefs.Instance.GetString("roomPassword", string.Empty)
		};
		string text = JsonUtility.ToJson(inviteInfo);
		SocialConfig.LogRed("InviteToRoom tagUserId = {0} json = {1}", tagUserId, text);
		return this.SendMsg(tagUserId, Encoding.UTF8.GetBytes(text), 2);
	}

	public bool IsFilter(short platform, string appVer, string multiVer)
	{
		return false;
	}

	public void Parse(byte[] bytes, int idx)
	{
		if (!Singleton<SocialPlayer>.Instance.IsIdle)
		{
			SocialConfig.Log("收到好友的开房间邀请 但不是空闲状态!");
			return;
		}
		// idx is the payload offset left by CustomMsgParse after the header.
		string text = BytesUtil.ReadString(BytesUtil.EncodeType.UTF8, bytes, ref idx);
		SocialConfig.Log("收到好友的开房间邀请: {0}", text);
		InviteInfo info = JsonUtility.FromJson<InviteInfo>(text);
		if (!Singleton<SocialCacheManager>.Instance.IsPlayerInRefuseTime(info.playerId))
		{
			if (SubMenuStateController.Instance.CanOpen(SubMenuState.SOCIAL_NOTICE))
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.InviteJoinRoom, info);
			}
			else
			{
				// When the notice cannot open now, the open one is closed and the invite is shown
				// from the close callback.
				SubMenuStateController.Instance.CloseSubMenu(SubMenuState.SOCIAL_NOTICE, delegate
				{
					SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.InviteJoinRoom, info);
				});
			}
		}
	}

	public void JoinRoom(string region, string roomID, string password)
	{
		MultiplayerHelper.JoinRoom1(roomID, password);
	}
}
