// Shared game constants.
public static class GameDefine
{
    // How a skin or decoration is sold.
    public enum SaleCategory
    {
        FREE,
        COMMON,
        RARE,
        IAP,
        FOOTBALL
    }
}
