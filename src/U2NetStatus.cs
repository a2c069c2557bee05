// Network status read from the engine's reachability (0 none, 1 carrier data, 2 local network, as in Unity).
using UnityEngine;

public static class U2NetStatus
{
    public static bool IsNetAvailable { get { return Application.internetReachability != NetworkReachability.NotReachable; } }
    public static bool IsMobileSignals { get { return (int)Application.internetReachability == 1; } }
    public static bool IsWifi { get { return (int)Application.internetReachability == 2; } }
}
