// Progress of a rewarded video (analytics "offer_status").
public enum adsVedioOffStatus
{
    Offer_Source_Request = 1,
    Offer_Source_BackSucc = 2,
    Offer_Source_BackFail = 3,
    Offer_Source_VedioSucc = 4
}
