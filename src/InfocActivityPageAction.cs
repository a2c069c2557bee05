// Page actions reported for activity pages.
public static class InfocActivityPageAction
{
    public const int OpenPage = 1;
    public const int PreviewOk = 2;
    public const int BuyReady = 3;
}
