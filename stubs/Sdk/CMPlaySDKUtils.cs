// Stand-in for the maker's ad SDK wrapper: no ad network, so no interstitial is ever asked for.
public class CMPlaySDKUtils
{
    public static CMPlaySDKUtils Instance = new CMPlaySDKUtils();

    public bool isRequestInterstitalBeforeRace()
    {
        return false;
    }
}
