/// <summary>
/// Four subscription states with fixed integer values zero through three.
/// </summary>
public enum VIPStatus
{
    NEVER = 0,
    InTrial = 1,
    InSub = 2,
    SubEnd = 3
}
