// Whether an activity entrance was seen or clicked (analytics value).
public enum InfocClickType
{
    View = 1,
    Click = 2
}
