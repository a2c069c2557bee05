// GENERATED SKELETON (game ads) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum adsVedioOffSource
{
    Offer_Source_Business,
    Offer_Source_Init,
    Offer_Source_Promotion
}
