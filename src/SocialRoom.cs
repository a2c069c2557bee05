/*
 * Sends and receives room invitations over the custom social channel. InviteToRoom packs the local
 * player's identity, region, current room id, level and rank as JSON and sends it with code 2. On
 * the receiving side Parse decodes the JSON and shows a SOCIAL_NOTICE invite only when the local
 * social player is idle and the inviter is not in refuse time. JoinRoom hands a region and room id
 * to MultiplayerHelper.
 */
using System.Text;
using CyvaVik;
using UnityEngine;

public class SocialRoom : SocialCustom
{

    public bool InviteToRoom(int tagUserId)
    {
        InviteInfo viteInfo = new InviteInfo()
        {
            playerId = MyPlayer.Me.ID,
            fb = MyPlayer.Me.Facebook,
            sc = MyPlayer.Me.Social,
            name = MyPlayer.Me.Username,
            region = MultiplayerHelper.CurrentRegion,
            roomid = GameRoom.CurrentRoom.ID,
            lv = Singleton<NetCacheDataManager>.Instance.getLevel(),
            rank = MyPlayer.Me.Rank
        };
        string json = JsonUtility.ToJson(viteInfo);
        SocialConfig.LogRed("InviteToRoom tagUserId = {0} json = {1}", tagUserId, json);
        return Send(tagUserId, Encoding.UTF8.GetBytes(json), 2);
    }

    public override void Parse(byte[] bytes, int idx)
    {
        // The payload is everything after the header, so the whole rest of the buffer is taken as
        // UTF-8 JSON.
        string inviteStr = Encoding.UTF8.GetString(bytes, idx, bytes.Length - idx);
        SocialConfig.Log("收到好友的开房间邀请: {0}", inviteStr);
        InviteInfo info = JsonUtility.FromJson<InviteInfo>(inviteStr);
        if (Singleton<ZalreTra.SocialPlayer>.Instance.IsIdle)
        {
            if (!Singleton<SocialCacheManager>.Instance.IsPlayerInRefuseTime(info.playerId))
            {
                // When the notice cannot open, it is closed first and reopened in the close
                // callback, so the new invite replaces the one shown.
                if (!SubMenuStateController.Instance.CanOpen(SubMenuState.SOCIAL_NOTICE))
                {
                    SubMenuStateController.Instance.CloseSubMenu(SubMenuState.SOCIAL_NOTICE, () => {
                        SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.InviteJoinRoom, info);
                    });                  
                }
                else 
                {
                    SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.InviteJoinRoom, info);
                }               
            }
        }
    }



    public static void JoinRoom(string region, string roomID)
    {
        MultiplayerHelper.JoinRoom(region, roomID, 2, 6);
    }

}
