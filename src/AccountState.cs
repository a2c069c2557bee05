// State of the logged-in account as the backend reports it; anything but Normal forces a popup and a return to init.
public enum AccountState
{
    Normal = 0,
    InUse,
    InSwitched,
    InOverdue,
    Banned,
    HotFix
}
