// Shop tabs the shop can be opened on.
public enum ShopState
{
    NONE,
    RECOMMENDED,
    SPECIALOFFER,
    COINS,
    DIAMONDS,
    KEYS
}
