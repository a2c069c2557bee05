// Where an interstitial ad request came from (value of the interstitial analytics "offer_source").
public enum AdsInterstSource
{
    None = 0
}
