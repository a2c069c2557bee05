// Outcome of an interstitial ad request (value of the interstitial analytics "offer_status").
public enum AdsInterstStatus
{
    None = 0
}
