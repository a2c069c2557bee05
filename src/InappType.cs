// How a store purchase is handled: normal shop item, activity order or the special AE86 order.
public enum InappType
{
    Normal,
    Activity,
    AE86
}
