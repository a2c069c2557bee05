using CyvaVik;
using System.Text;
using ZalreTra;
using UnityEngine;

public class SocialRoomEx :Singleton<SocialRoomEx>, ISocialMsg
{
    /// <summary>
    /// Serializes the local player's identity, region, current room ID, level and rank as JSON,
    /// sends it to the target user and returns the send result.
    /// </summary>
    public bool InviteToRoom(int tagUserId)
    {
        string msgContext = JsonUtility.ToJson(new InviteInfo
        {
            playerId = MyPlayer.Me.ID,
            fb = MyPlayer.Me.Facebook,
            sc = MyPlayer.Me.Social,
            name = MyPlayer.Me.Username,
            region = MultiplayerHelper.CurrentRegion,
            roomid = GameRoom.CurrentRoom.ID,
            lv = NetCacheDataManager.Instance.getLevel(),
            rank = MyPlayer.Me.Rank
        });
        SocialConfig.LogRed("InviteToRoom tagUserId = {0} json = {1}", tagUserId, msgContext);
        // UTF-8 here matches the UTF-8 read in Parse.
        return SocialCusMsg.SendMsg(this, tagUserId, Encoding.UTF8.GetBytes(msgContext), 2);
    }

    public bool IsFilter(short platform, string appVer, string multiVer)
    {
        // Accepts every sender platform and version.
        return false;
    }

    public void Parse(byte[] bytes, int idx)
    {
        // An invite that arrives while the local player is not idle is dropped here, not queued.
        if(!SocialPlayer.Instance.IsIdle)
        {
            SocialConfig.Log("收到好友的开房间邀请 但不是空闲状态!");
            return;
        }
        // Reads a UTF-8 string from idx with int.MaxValue as the limit, then rebuilds InviteInfo
        // from the JSON.
        string context = BytesUtil.ReadString(BytesUtil.EncodeType.UTF8, bytes, ref idx, int.MaxValue);
        SocialConfig.Log("收到好友的开房间邀请: {0}", context);
        InviteInfo inviteInfo = JsonUtility.FromJson<InviteInfo>(context);
        if (!SocialCacheManager.Instance.IsPlayerInRefuseTime(inviteInfo.playerId))
        {
            // When the notice menu cannot open now, it is closed first and reopened with this
            // invite from the close callback.
            if(! SubMenuStateController.Instance.CanOpen(SubMenuState.SOCIAL_NOTICE))
            {
                SubMenuStateController.Instance.CloseSubMenu(SubMenuState.SOCIAL_NOTICE, () =>
               {
                   SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.InviteJoinRoom, inviteInfo);
               });
            }else
            {
                SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.InviteJoinRoom, inviteInfo);
            }
        }

    }

    public void JoinRoom(string region, string roomID)
    {
        // Passes region and room ID through unchanged, with fixed numeric arguments.
        MultiplayerHelper.JoinRoom(region, roomID, 2, 6);
    }
}
