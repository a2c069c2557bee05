// GENERATED SKELETON (game ads) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum adsVedioOffStatus
{
    Offer_Source_BackFail,
    Offer_Source_BackSucc,
    Offer_Source_Request,
    Offer_Source_VedioSucc
}
