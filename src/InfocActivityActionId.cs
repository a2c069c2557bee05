// Action ids reported in the activity analytics table.
public static class InfocActivityActionId
{
    public const int NewHandGarageTalk = 1;
}
