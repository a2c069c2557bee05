// The small windows opened over the current menu.
public enum SubMenuState
{
    TOAST,
    SOCIAL_NOTICE,
    FRIEND_APPLICATION,
    FUNCTION_OPEN,
    VERSION_CHANGE,
    PAY_ACTIVITY,
    FOOTBALL_WORLDCUP
}
