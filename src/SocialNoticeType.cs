// Kinds of social notice popups: add-friend, friend request and room invitation.
public enum SocialNoticeType
{
    AddFriend,
    FriendRequest,
    InviteJoinRoom
}
