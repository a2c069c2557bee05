// Kind of reward item in activity data ("type"/"itemTypeN" fields).
public enum ItemType
{
    Gold = 1,
    Diamond = 2
}
