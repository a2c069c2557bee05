// The developer choice between touch and keyboard steering for the player's car.
public static class CtrlModeSelect
{
    public static bool isTouch = true;
}
