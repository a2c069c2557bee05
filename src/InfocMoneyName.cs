// Currency ids used in analytics records.
public static class InfocMoneyName
{
    public const int GOLD = 1;
}
