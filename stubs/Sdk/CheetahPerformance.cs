// Stand-in for the maker's performance-report SDK: no device, nothing is sent; the report loop start is logged.
public static class CheetahPerformance
{
    public static void SendLoop()
    {
        UnityEngine.Debug.Log("[CheetahPerformance] SendLoop");
    }
}
