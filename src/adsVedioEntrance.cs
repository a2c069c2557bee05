// Video ad entrances reported in the video ad analytics ("entrance").
public enum adsVedioEntrance
{
    Entrance_MainShop = 1,
    Entrance_MainDiamond,
    Entrance_ShopFreeDiamond,
    Entrance_GarageCarDiamond,
    Entrance_ResultFreeDiamond,
    Entrance_CareerDouble,
    Entrance_DayFightDouble,
    Entrance_LevelUpDouble,
    Entrance_LeagueUpDouble,
    Entrance_PaiWeiBox,
    Entrance_ShenMiBox,
    Entrance_Sign
}
