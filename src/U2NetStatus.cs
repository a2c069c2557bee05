// GENERATED SKELETON (U2 SDK (global class; network status)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class U2NetStatus
{
    public static bool IsMobileSignals;
    public static bool IsNetAvailable;
    public static bool IsWifi;
}
