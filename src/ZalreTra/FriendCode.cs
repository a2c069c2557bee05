// Result codes of friend messages (cmd 0x200001) sent by the social platform.
namespace ZalreTra
{
    public enum FriendCode
    {
        InviteToFriendSuccess,
        InviteToFriendFailed,
        AgreeToFriendSuccess,
        AgreeToFriendFailed,
        RefuseToFriendSuccess,
        RefuseToFriendFailed,
        DeleteFriendSuccess,
        DeleteFriendFailed,
        ChangeAcceptInviteSuccess,
        ChangeAcceptInviteFailed,
        OtherInviteToFriend,
        OtherAgreeToFriend,
        OtherRefuseToFriend,
        OtherDeleteFriend
    }
}
