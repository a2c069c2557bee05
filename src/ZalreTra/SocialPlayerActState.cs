// Presence values the menus set on SocialPlayer.ActState; online means idle in the lobby.
namespace ZalreTra
{
    public enum SocialPlayerActState
    {
        ONLINE = SocialState.InLobby
    }
}
