// What one reward item inside an opened chest is.
public enum ChestItemType
{
    GOLD,
    PREMIUM,
    PART,
    SKIN
}
