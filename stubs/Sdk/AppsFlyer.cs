// GENERATED SKELETON (AppsFlyer Unity SDK (v4/v5 global class AppsFlyer)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class AppsFlyer : UnityEngine.MonoBehaviour
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
