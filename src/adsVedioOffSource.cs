// Ad channel of a rewarded video (analytics "offer_source"); 0 means not set.
public enum adsVedioOffSource
{
    Offer_Source_Init = 0,
    Offer_Source_Business = 1,
    Offer_Source_Promotion = 2
}
