// GENERATED SKELETON (game ads) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum adsVedioEntrance
{
    Entrance_CareerDouble,
    Entrance_DayFightDouble,
    Entrance_GarageCarDiamond,
    Entrance_LeagueUpDouble,
    Entrance_LevelUpDouble,
    Entrance_MainDiamond,
    Entrance_MainShop,
    Entrance_PaiWeiBox,
    Entrance_ResultFreeDiamond,
    Entrance_ShenMiBox,
    Entrance_ShopFreeDiamond,
    Entrance_Sign
}
