/*
 * Holds shared social constants and two helpers: a rule that excludes the Invite and Recommended
 * list types, and a comparer that orders players by social status.
 */
using ZalreTra;
using UnityEngine;

public class SocialUtils
{
    /// <summary>
    /// Passed as the second argument to Backend.Social_GetFriends; InviteFriends,
    /// RecommendedFriends and ClanFriends play the same role for the invite, recommended and clan
    /// queries.
    /// </summary>
    public static readonly int LocalFriends = 40;
    public static readonly int InviteFriends = 60;
    public static readonly int RecommendedFriends = 20;
    public static readonly int ClanFriends = 20;
	public static readonly int LatelyPlayeds = 20;
    public static readonly int InvitationButtonCoolDownTime = 10;
    public static readonly string Key_Display_FriendMenu = "DisplayFriendMenu";
    public static readonly string Key_LatelyPlayed = "LatelyPlayedCache";
    //是否接受好友申请
    public static readonly string Key_Accept_Application = "AcceptApplication";

    //key:社交拒绝邀请
    public static readonly string Key_Social_Refuse_Invite = "SocialRefuseInvite";

    public static bool IsNeedConcernByFriendType(ZalreTra.FriendType type)
    {
        if (type == ZalreTra.FriendType.Invite || type == ZalreTra.FriendType.Recommended)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Comparison for List.Sort: idle (odd) statuses come first in ascending order, then non-idle
    /// ones in descending order. Example: statuses 2000, 1001, 0, 8000 sort to 1001, 8000, 2000, 0.
    /// </summary>
    public static int SocialFriendSort(BasePlayer player1, BasePlayer player2)
    {
        if (SocialState.IsIdle(player1.status))
        {
            if (SocialState.IsIdle(player2.status))
            {
                if (player1.status < player2.status)
                {
                    return -1;
                }
                if (player1.status == player2.status)
                {
                    return 0;
                }
                return 1;
            }
            else
            {
                return -1;
            }
        }
        if (SocialState.IsIdle(player2.status))
        {
            return 1;
        }
        if (player1.status > player2.status)
        {
            return -1;
        }
        if (player1.status == player2.status)
        {
            return 0;
        }
        return 1;
    }
}
