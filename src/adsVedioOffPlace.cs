// Where a rewarded video was offered (analytics "offer_place"); Offer_Init means none.
public enum adsVedioOffPlace
{
    Offer_Init = 0,
    Offer_ShopDiamond,
    Offer_GarageReward,
    Offer_ResultReward,
    Offer_CareerDouble,
    Offer_DayFightDouble,
    Offer_LevelUpDouble,
    Offer_LeagueUpDouble,
    Offer_RewardBox,
    Offer_MySteryBox,
    Offer_Sign
}
