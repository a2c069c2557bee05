// Activity types reported in the activity analytics table.
public static class InfocActivityType
{
    public const int RatingContinue = 1;
}
