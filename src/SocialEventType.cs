// Kinds of social events queued by SocialEvents: list refreshes, presence changes, friend messages and invites.
public enum SocialEventType
{
    Friends,
    Invite,
    Recommended,
    Lately,
    Team,
    StatusChange,
    FriendMsg
}
