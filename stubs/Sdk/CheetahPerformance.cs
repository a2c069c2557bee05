// GENERATED SKELETON (Cheetah Mobile performance-report SDK (global class)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class CheetahPerformance
{
    public static void SendLoop() { }
}
