// Which list the room-invitation panel shows: friends, recently met players or the team.
public enum FriendInvitationType
{
    Friends,
    Lately,
    Team
}
