// Stand-in for the AppsFlyer attribution SDK: no device, nothing is sent; events are logged.
using System.Collections.Generic;
using System.Linq;

public class AppsFlyer : UnityEngine.MonoBehaviour
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string values = eventValues == null ? "" : string.Join(",", eventValues.Select(kv => kv.Key + "=" + kv.Value));
        UnityEngine.Debug.Log("[AppsFlyer] trackRichEvent " + eventName + " {" + values + "}");
    }
}
