// Tabs of the friend menu: friends, players met together, search.
namespace ZalreTra
{
    public enum FriendButtonType
    {
        Friends,
        Tegother,
        Search
    }
}
