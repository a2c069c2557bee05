// Activity ids reported in the activity analytics table.
public static class InfocActivityId
{
    public const int RatingPage = 1;
    public const int RatingPageYes = 2;
}
