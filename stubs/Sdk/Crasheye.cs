// Stand-in for the Crasheye crash-report SDK: no device, nothing is sent; extra data is logged.
public static class Crasheye
{
    public static void AddExtraData(string key, string value)
    {
        UnityEngine.Debug.Log("[Crasheye] AddExtraData " + key + "=" + value);
    }
}
