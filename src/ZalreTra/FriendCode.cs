// GENERATED SKELETON (ZalreTra social [ns guessed]) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace ZalreTra
{
    public enum FriendCode
    {
        AgreeToFriendFailed,
        AgreeToFriendSuccess,
        ChangeAcceptInviteFailed,
        ChangeAcceptInviteSuccess,
        DeleteFriendFailed,
        DeleteFriendSuccess,
        InviteToFriendFailed,
        InviteToFriendSuccess,
        OtherAgreeToFriend,
        OtherDeleteFriend,
        OtherInviteToFriend,
        OtherRefuseToFriend,
        RefuseToFriendFailed,
        RefuseToFriendSuccess
    }
}

