// GENERATED SKELETON (game ads) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum adsVedioOffPlace
{
    Offer_CareerDouble,
    Offer_DayFightDouble,
    Offer_GarageReward,
    Offer_Init,
    Offer_LeagueUpDouble,
    Offer_LevelUpDouble,
    Offer_MySteryBox,
    Offer_ResultReward,
    Offer_RewardBox,
    Offer_ShopDiamond,
    Offer_Sign
}
