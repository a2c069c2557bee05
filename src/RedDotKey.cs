// Keys of the red notification dots (parsed by name from RedDotConfig).
public enum RedDotKey
{
    None,
    FriendInvite,
    GarageDecorate
}
