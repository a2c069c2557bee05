// Player lists kept by SocialFriend.
namespace ZalreTra
{
    public enum FriendType
    {
        Friends,
        Invite,
        Recommended,
        Lately,
        Team
    }
}
