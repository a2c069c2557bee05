// Presence states of the player's activities reported to the social platform (same number space as SocialState).
namespace ZalreTra
{
    public static class ActivityState
    {
        public const int CustomRaceWaitingRoom = SocialState.InRoom;
    }
}
